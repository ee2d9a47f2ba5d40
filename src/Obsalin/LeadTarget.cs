/*
 * One search hit from a page; UserId picks the user fetched next.
 */
namespace Obsalin
{
    public class LeadTarget
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string UserId { get; set; }
    }
}
