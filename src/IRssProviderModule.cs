/*
 * Lets a module report the RSS providers it offers as an array.
 */
namespace Telerik.Rss
{
    public interface IRssProviderModule
    {
        RssProviderInfo[] GetRssProviders();
    }
}
