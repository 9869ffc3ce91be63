namespace ModLoader
{
    /// <summary>
    /// An addInto entry that replaces an existing game method, kept with the mod it comes from.
    /// </summary>
    public class InjectInto : AddInto
    {
        public Mod Mod;

        public InjectInto(string assembly, string type, string method, string category, int priority, string inject, Mod mod) : base(assembly, type, method, category, priority, inject)
        {
            Mod = mod;
        }
    }
}
