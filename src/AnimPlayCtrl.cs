/*
 * Holds the settings for one animation play: a type, a frame range, a play mode and a delay, with
 * IsStarted set to false.
 */
using System;

namespace DalneTix
{
    public class AnimPlayCtrl
    {
        public int Type;
        public int StartFrame;
        public int EndFrame;
        public int Delay;
        public AnimPlayMode PlayMode;
        public bool IsStarted;

        /// <summary>
        /// Takes the play mode before the delay, unlike the field order.
        /// </summary>
        public AnimPlayCtrl(int typ, int sF, int eF, AnimPlayMode pM, int dly)
        {
            Type = typ;
            StartFrame = sF;
            EndFrame = eF;
            PlayMode = pM;
            Delay = dly;
            IsStarted = false;
        }
    }
}
