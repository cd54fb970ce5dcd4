namespace DalneTix
{
    /// <summary>
    /// Kinds of level element, numbered as the level files' Element type.
    /// </summary>
    enum GameElementNames
    {
        EnemyTrooper,
        EnemyKinfe,
        EnemyBomber,
        EnemyMine,
        PowerUp_Health,
        PowerUp_BulletE,
        PowerUp_Ammo,
        PowerUp_Grenade,
        PowerUp_TBomb,
        PowerUp_Plate,
        GameKeyPurple,
        GameKeyOrange,
        GameKeyRed,
        GameKeyYellow,
        GameKeyCyan,
        GameKeyBlue,
        Collect_Accumulator,
        PlayerStart,
        MovePoint
    }

    /// <summary>
    /// Kinds of born point, numbered as the level files' BornPoint type: troopers, knifers and
    /// the chopper.
    /// </summary>
    enum BornPointNames
    {
        BoomChopter,
        Kniferchopper,
        Chopper
    }

    /// <summary>
    /// Slots of Weapon.BulletNum: 1 the pistol, 2 the carbine.
    /// </summary>
    enum Bullets
    {
        Shotgun = 1,
        Machine_Gun = 2
    }

    /// <summary>
    /// Frames of the player's walk sheet.
    /// </summary>
    static class AnimCategory
    {
        public const int Rung = 0;
    }
}
