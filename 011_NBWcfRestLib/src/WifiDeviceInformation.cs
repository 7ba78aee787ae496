/*
 * Describes one connected Wi-Fi device for clients, serialized with snake_case names; Id goes out
 * as device_name. It can also be built from a JsonData object that carries the same three keys.
 */
using System;
using System.Runtime.Serialization;

using LitJson;

namespace NBWcfRestLib
{
    [DataContract]
    public class WifiDeviceInformation
    {
        private const string DataMemberName_DeviceName = "device_name";
        private const string DataMemberName_DeviceModel = "device_model";
        private const string DataMemberName_DeviceState = "device_state";

        [DataMember( Name = DataMemberName_DeviceName )]
        public string Id { get; set; }

        [DataMember( Name = DataMemberName_DeviceModel )]
        public string ModelName { get; set; }

        [DataMember( Name = DataMemberName_DeviceState )]
        public WifiDeviceState DeviceState { get; set; }

        public WifiDeviceInformation()
        { }

        public WifiDeviceInformation( JsonData param )
        {
            Id = (string)param[DataMemberName_DeviceName];
            ModelName = (string)param[DataMemberName_DeviceModel];
            var deviceState = param[DataMemberName_DeviceState];
            // The state may arrive as an enum name, parsed case-sensitively by Enum.Parse, or as a
            // number cast directly, so 7 becomes (WifiDeviceState)7 even if no member has that
            // value.
            if ( deviceState.IsString )
            {
                DeviceState = (WifiDeviceState)Enum.Parse( typeof( WifiDeviceState ), (string)deviceState );
            }
            else
            {
                DeviceState = (WifiDeviceState)(int)deviceState;
            }
        }
    }
}
