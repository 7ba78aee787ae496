/*
 * A named backup filter with a description, a default flag and a registry-saving flag; it displays
 * as its name.
 */
namespace TalriZa.Filters
{
    public class BackupFilter
    {
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool bSaveInReg { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
