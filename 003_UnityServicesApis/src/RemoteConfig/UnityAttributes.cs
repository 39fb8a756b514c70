using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.RemoteConfig
{
    /// <summary>
    /// Unity Attributes
    /// </summary>
    [DataContract(Name = "Unity_attributes")]
    [Preserve]
    public partial class UnityAttributes 
    {
        /// <summary>
        /// Version number of the application (e.g., \&quot;1.2.3\&quot;).
        /// </summary>
        /// <value>Version number of the application (e.g., \&quot;1.2.3\&quot;).</value>
        [DataMember(Name="appVersion", EmitDefaultValue=false)]
        [Preserve]
        public string AppVersion { get; set; }
        /// <summary>
        /// The application build identifier
        /// </summary>
        /// <value>The application build identifier</value>
        [DataMember(Name="appBuildVersion", EmitDefaultValue=false)]
        [Preserve]
        public string AppBuildVersion { get; set; }

        /// <summary>
        /// Country Code from the device.
        /// </summary>
        /// <value>Country Code from the device.</value>
        [DataMember(Name="country", EmitDefaultValue=false)]
        [Preserve]
        public string Country { get; set; }

        /// <summary>
        /// The CPU identifier (e.g., \&quot;ARM64 FP ASIMD AES\&quot;).
        /// </summary>
        /// <value>The CPU identifier (e.g., \&quot;ARM64 FP ASIMD AES\&quot;).</value>
        [DataMember(Name="cpu", EmitDefaultValue=false)]
        [Preserve]
        public string Cpu { get; set; }
        /// <summary>
        /// The CPU frequency value in MHz (e.g., \&quot;2050\&quot;).
        /// </summary>
        /// <value>The CPU frequency value in MHz (e.g., \&quot;2050\&quot;).</value>
        [DataMember(Name="cpuFrequency", EmitDefaultValue=false)]
        [Preserve]
        public string CpuFrequency { get; set; }
        /// <summary>
        /// Identifier of the graphics device vendor (e.g., \&quot;Apple\&quot;).
        /// </summary>
        /// <value>Identifier of the graphics device vendor (e.g., \&quot;Apple\&quot;).</value>
        [DataMember(Name="graphicsDeviceVendor", EmitDefaultValue=false)]
        [Preserve]
        public string GraphicsDeviceVendor { get; set; }

        /// <summary>
        /// The raw locale value from the device, not necessarily ISO-compliant (e.g., \&quot;en_AU\&quot;)
        /// </summary>
        /// <value>The raw locale value from the device, not necessarily ISO-compliant (e.g., \&quot;en_AU\&quot;)</value>
        [DataMember(Name="language", EmitDefaultValue=false)]
        [Preserve]
        public string Language { get; set; }

        /// <summary>
        /// The OS version (e.g., \&quot;Mac OS X 10.14.3\&quot;).
        /// </summary>
        /// <value>The OS version (e.g., \&quot;Mac OS X 10.14.3\&quot;).</value>
        [DataMember(Name="osVersion", EmitDefaultValue=false)]
        [Preserve]
        public string OsVersion { get; set; }

        /// <summary>
        /// The name of the platform (e.g., \&quot;OSXEditor\&quot;).
        /// </summary>
        /// <value>The name of the platform (e.g., \&quot;OSXEditor\&quot;).</value>
        [DataMember(Name="platform", EmitDefaultValue=false)]
        [Preserve]
        public string Platform { get; set; }
        /// <summary>
        /// The amount of RAM in MB (e.g., \&quot;16384\&quot;).
        /// </summary>
        /// <value>The amount of RAM in MB (e.g., \&quot;16384\&quot;).</value>
        [DataMember(Name="ram", EmitDefaultValue=false)]
        [Preserve]
        public int Ram { get; set; }
        /// <summary>
        /// The string name of the device model (e.g., \&quot;OSXEditor\&quot;).
        /// </summary>
        /// <value>The string name of the device model (e.g., \&quot;OSXEditor\&quot;).</value>
        [DataMember(Name="model", EmitDefaultValue=false)]
        [Preserve]
        public string Model { get; set; }

        /// <summary>
        /// Elapsed time in milliseconds since the app started.
        /// </summary>
        /// <value>Elapsed time in milliseconds since the app started.</value>
        [DataMember(Name="timeSinceStart", EmitDefaultValue=false)]
        [Preserve]
        public int TimeSinceStart { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnityAttributes" /> class.
        /// </summary>
        /// <param name="appVersion">Version number of the application (e.g., \&quot;1.2.3\&quot;).</param>
        /// <param name="appBuildVersion">The application build identifier.</param>
        /// <param name="country">Country Code from the device.</param>
        /// <param name="cpu">The CPU identifier (e.g., \&quot;ARM64 FP ASIMD AES\&quot;).</param>
        /// <param name="cpuFrequency">The CPU frequency value in MHz (e.g., \&quot;2050\&quot;).</param>
        /// <param name="graphicsDeviceVendor">Identifier of the graphics device vendor (e.g., \&quot;Apple\&quot;).</param>
        /// <param name="language">The raw locale value from the device, not necessarily ISO-compliant (e.g., \&quot;en_AU\&quot;).</param>
        /// <param name="osVersion">The OS version (e.g., \&quot;Mac OS X 10.14.3\&quot;).</param>
        /// <param name="platform">The name of the platform (e.g., \&quot;OSXEditor\&quot;).</param>
        /// <param name="ram">The amount of RAM in MB (e.g., \&quot;16384\&quot;).</param>
        /// <param name="model">The string name of the device model (e.g., \&quot;OSXEditor\&quot;).</param>
        /// <param name="timeSinceStart">Elapsed time in milliseconds since the app started.</param>
        [Preserve]
        public UnityAttributes(string appVersion = default(string), string appBuildVersion = default(string), string country = default(string), string cpu = default(string), string cpuFrequency = default(string), string graphicsDeviceVendor = default(string), string language = default(string), string osVersion = default(string), string platform = default(string), int ram = default(int), string model = default(string), int timeSinceStart = default(int))
        {
            // Every argument is stored unchanged, with no validation or normalization. Any null
            // string is omitted from the body because each member has EmitDefaultValue=false.
            this.AppVersion = appVersion;
            this.AppBuildVersion = appBuildVersion;
            this.Country = country;
            this.Cpu = cpu;
            // The frequency is carried as text, for example "2050", and is never parsed or
            // range-checked here.
            this.CpuFrequency = cpuFrequency;
            this.GraphicsDeviceVendor = graphicsDeviceVendor;
            // The raw device locale is kept as given, so a value such as "en_AU" keeps its
            // underscore and is not converted.
            this.Language = language;
            this.OsVersion = osVersion;
            this.Platform = platform;
            // Ram is an int with EmitDefaultValue=false, so a value of 0 is omitted and cannot be
            // told apart from "not set".
            this.Ram = ram;
            this.Model = model;
            // This is an int of milliseconds, also omitted when 0. It can hold at most
            // 2,147,483,647 ms, about 24.8 days of uptime, so the caller must keep the value
            // within that range.
            this.TimeSinceStart = timeSinceStart;
        }
    }
}
