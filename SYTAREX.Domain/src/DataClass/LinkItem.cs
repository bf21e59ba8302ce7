/*
 * Pairs an integer id with a name, and both remain settable after construction.
 */
namespace SYTAREX.Domain.DataClass
{
    public class LinkItem
    {
        public LinkItem(int id, string name)
        {
            this.LinkId = id;
            this.LinkName = name;
        }
        public int LinkId { get; set; }
        public string LinkName { get; set; }
    }
}
