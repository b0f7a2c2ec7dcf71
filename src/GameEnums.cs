public enum TexturePackPath
{
    UIMain,
    BallGroup,
    WorldCarTexGroup,
}

public enum ResolutionType
{
    Screen_Notscale,
    Screen_Small,
    Screen_Large,
    Screen_Large_IphoneX,
    Screen_Large_Ipad,
    Screen_Small_Ipad,
}

/// <summary>
/// The crusher loop: Normal while the clip planes swing, CrushBlock from a crush until the loop
/// restarts.
/// </summary>
public enum FactoryFlowState
{
    Normal,
    CrushBlock,
}

public enum GetAwardRewordsType
{
    GTAT_Coin = 0,
    GTAT_Diamond = 1,
}
