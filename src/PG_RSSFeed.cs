/*
 * Empty class whose constructor does nothing.
 */
namespace G19_RSS_Reader
{
    public class PG_RSSFeed
    {
        public PG_RSSFeed()
        {

        }
    }
}
