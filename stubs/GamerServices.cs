// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox 360's sign-in, trial and
// marketplace service, which MonoGame does not have. It is not the real service: it signs in a
// local gamer on each connected pad when asked, always answers trial (unpaid) unless a test's own
// call sets SimulateTrialMode, and its marketplace completes no purchase.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class SignedInGamer
    {
        public PlayerIndex PlayerIndex;
        public bool IsSignedInToLive;
    }

    public class SignedInGamerCollection
    {
        internal List<SignedInGamer> Gamers = new List<SignedInGamer>();

        public int Count { get { return Gamers.Count; } }
        public SignedInGamer this[int index] { get { return Gamers[index]; } }
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public static class Guide
    {
        /// <summary>
        /// Trial (unpaid) unless a test sets it to false; nothing in the game sets it.
        /// </summary>
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>
        /// The sign-in and marketplace panes close at once, so the guide is never left visible.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// Signs a Live profile in on each connected pad that has none.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                bool signedIn = false;
                foreach (SignedInGamer g in Gamer.SignedInGamers.Gamers)
                    if (g.PlayerIndex == i) signedIn = true;
                if (!signedIn && GamePad.GetState(i).IsConnected)
                    Gamer.SignedInGamers.Gamers.Add(new SignedInGamer { PlayerIndex = i, IsSignedInToLive = true });
            }
        }

        /// <summary>
        /// The marketplace completes no purchase: the game stays in trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            MarketplaceShown++;
        }

        /// <summary>
        /// How many times the marketplace was asked for.
        /// </summary>
        public static int MarketplaceShown;
    }
}
