/// <summary>
/// Maps a TexturePackPath value to the resource folder path for its texture group; UIMain,
/// BallGroup and WorldCarTexGroup each have one path, and any other value yields an empty string.
/// </summary>
public class EnumUtils
{
    public static string GetTexturePackPath(TexturePackPath value)
    {
        string path = string.Empty;
        switch (value)
        {
            case TexturePackPath.UIMain:
                path = "TexturesOnLoad/UIMianTexture";
                break;
            case TexturePackPath.BallGroup:
                path = "TexturesOnLoad/BallImageGroup";
                break;
            case TexturePackPath.WorldCarTexGroup:
                path = "TexturesOnLoad/WorldCarTexGroup";
                break;
        }
        return path;
    }
}
