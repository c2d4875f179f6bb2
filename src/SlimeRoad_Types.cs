/// <summary>
/// What a road part does when the ball leaves it.
/// </summary>
public enum SlimeRoad_Part_Type
{
    Basic,
    StartJump,
    JumpToFly,
    JumpToTarget,
    EndFly
}

public enum SlimeRoad_Ring_Type
{
    Slime,
    Crystal
}

public enum SlimeRoad_RoadGenerator_Type
{
    BasicParts,
    FlyParts
}

/// <summary>
/// Each shop item is one ball or one road.
/// </summary>
public enum SlimeRoad_SelectItem_Type
{
    Ball,
    Road
}

public enum SlimeRoad_SelectItem_LockType
{
    None,
    LevelReached
}
