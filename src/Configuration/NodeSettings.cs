/*
 * Describes one content node: its id, API endpoint and key, and the names used for its ribbon
 * button and banner.
 */
using System;

namespace Jaltato.Browser.Configuration;

public class NodeSettings
{
    public Guid AppId { get; set; }

    public string ApiUrl { get; set; }

    public string ApiKey { get; set; }

    public string ApplicationName { get; set; }

    public string BannerName { get; set; }

    public string ButtonName { get; set; }
}
