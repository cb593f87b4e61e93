/*
 * Where data files are kept, and which image encoding a texture file uses.
 */
namespace Lanretor.Data
{
    public enum DirectoryType
    {
        PersistentData,
        TemporaryCache
    }

    public enum TextureType
    {
        PNG,
        JPG
    }
}
