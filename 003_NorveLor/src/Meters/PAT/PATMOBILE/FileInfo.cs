/*
 * Plain data holder for a name and a short name, both settable.
 */
namespace NorveLor.Meters.PAT.PATMOBILE
{
    class FileInfo
    {
        public string name { get; set; }

        public string shortName { get; set; }

        public FileInfo() { }

    }
}
