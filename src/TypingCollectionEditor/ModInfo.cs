namespace TypingCollectionEditor
{
    /// <summary>
    /// A mod's info.json. A folder whose info.json reads is listed as a mod.
    /// </summary>
    public class ModInfo
    {
        public string name;
        public bool isCore;
    }
}
