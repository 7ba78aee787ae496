/*
 * Declares a firewall protocol enum, the file service's numeric error codes, each paired with a
 * Description text, and a data-contract type that carries a device name.
 */
using System.Runtime.Serialization;
using NBWcfRestLib;
using NBWcfRestLib.Common;

namespace NBWcfRestLib
{
    /// <summary>
    /// Each value equals the IP protocol number for TCP (6) or UDP (17), so casting a member to int
    /// gives that number.
    /// </summary>
    public enum FirewallProtocol
    {
        tcp = 6,
        udp = 17,
    }
}

namespace NBWcfRestLib.Files
{
    enum ErrorCode
    {
        [Description("OK!")]
        OK = 0,

        [Description("Parameters error!")]
        InvalidParams = 1,

        [Description("Wrong device name!")]
        InvalidDeviceName = 2,

        [Description("Requested Upload ID isn't match expected!")]
        InvalidId = 3,

        [Description("Requested offset isn't match expected!")]
        InvalidOffest = 4,

        [Description("Session expired!")]
        Expired = 5,

        [Description("Request resource not found!")]
        NotFound = 6,

        [Description("Request resource is already exist!")]
        AlreadyExists = 7,

        [Description("Operation is forbidden!")]
        Forbidden = 8,

        [Description("Bad request!")]
        BadRequest = 9,

        [Description("Service is busy!")]
        Busy = 10,

        [Description("Repository have not been initilized!")]
        BasePathNotSet = 11,

        [Description("Free space on backup target is not sufficient !")]
        TargetNoEnoughFreeSpace = 12,

        [Description("Unknown Error!")]
        Unknown = 13
    }

    /// <summary>
    /// Only members marked DataMember are serialized, so Name is the one field a client receives.
    /// </summary>
    [DataContract]
    public class DeviceInfo
    {
        [DataMember]
        public string Name { get; set; }
    }
}
