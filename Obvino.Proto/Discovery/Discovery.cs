using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Obvino.Proto.Discovery;

/// <summary>
/// Represents the overall configuration structure for OBVINO services.
/// </summary>
public class ObvinoConfiguration
{

    /// <summary>
    /// Gets or sets the domain associated with this obvino configuration.
    /// </summary>
    public string Domain { get; set; } = null;

    /// <summary>
    /// Gets or sets the collection of services included in the configuration.
    /// </summary>
    public List<ServiceItem> Services { get; set; }
    
    public string RepServiceDomains { get; set; }

    /// <summary>
    /// Gets the base URI of the Tunnel service.
    /// </summary>
    [JsonIgnore]
    public string TunnelServiceUri => GetServiceUri("tunnel_api");

    /// <summary>
    /// Gets the base URI of the Key service.
    /// </summary>
    [JsonIgnore]
    public string KeyServiceUri => GetServiceUri("key_api");

    /// <summary>
    /// Gets the base URI of the Directory service.
    /// </summary>
    [JsonIgnore]
    public string DirServiceUri => GetServiceUri("dir_api");

    /// <summary>
    /// Gets the base URI of the Messaging service.
    /// </summary>
    [JsonIgnore]
    public string MessagingServiceUri => GetServiceUri("messaging_api");

    /// <summary>
    /// Gets the base URI of the Mobile service.
    /// </summary>
    [JsonIgnore]
    public string MobileServiceUri => GetServiceUri("mobile_api");

    /// <summary>
    /// Gets the base URI of the Storage service.
    /// </summary>
    [JsonIgnore]
    public string StorageServiceUri => GetServiceUri("storage_api");
    
    [JsonIgnore]
    public string AdminServiceUri => GetServiceUri("admin_api");

    /// <summary>
    /// Initializes a new instance of the <see cref="ObvinoConfiguration"/> class.
    /// </summary>
    public ObvinoConfiguration()
    {
        // Starts with an empty list so lookups and SetServiceUri work on a fresh instance. A
        // deserialized "services": null would still replace it with null, and every lookup would
        // then throw.
        Services = new List<ServiceItem>();
    }

    /// <summary>
    /// Retrieves the Base URI of a specified service by its name.
    /// </summary>
    /// <param name="serviceName">The name of the service.</param>
    /// <returns>The base URI of the service, or null if not found.</returns>
    public string GetServiceUri(string serviceName)
    {
        // Names are compared ordinally and case-sensitively. With duplicate names the first entry
        // wins. An unknown name yields null, so each derived *ServiceUri property can be null.
        return Services.FirstOrDefault(s => s.ServiceName == serviceName)?.BaseUri;
    }

    /// <summary>
    /// Sets or updates the base URI of a specified service by its name.
    /// </summary>
    /// <param name="serviceName">The name of the service.</param>
    /// <param name="serviceUri">The new base URI to set for the service.</param>
    public void SetServiceUri(string serviceName, string serviceUri)
    {
        // Same first-match rule as GetServiceUri, so with duplicates only the first entry is
        // updated and later copies stay unchanged.
        var service = Services.FirstOrDefault(s => s.ServiceName == serviceName);
        if (service != null)
        {
            // Updates in place and keeps the list position. A null serviceUri is stored as is, and
            // GetServiceUri then returns null as if the service were absent.
            service.BaseUri = serviceUri;
            return;
        }

        // Appends only when no entry has this name. Setting "key_api" twice therefore leaves one
        // entry, holding the last value.
        Services.Add(new ServiceItem
        {
            BaseUri = serviceUri,
            ServiceName = serviceName
        });
    }
}

/// <summary>
/// Represents a single item in the list of services within the configuration.
/// </summary>
public class ServiceItem
{
    /// <summary>
    /// Gets or sets the name of the service.
    /// </summary>
    public string ServiceName { get; set; }

    /// <summary>
    /// Gets or sets the base URI of the service.
    /// </summary>
    public string BaseUri { get; set; }
}
