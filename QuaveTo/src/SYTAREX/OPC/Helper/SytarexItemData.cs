namespace SYTAREX.OPC.Helper
{
    /// <summary>
    /// One entity of the SYTAREX server as a branch of the address space sees it: its id, the name
    /// it is browsed by and its description.
    /// </summary>
    public class SytarexItemData
    {
        public SytarexItemData(int id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        public int Id { get; }

        public string Name { get; }

        public string Description { get; }
    }
}
