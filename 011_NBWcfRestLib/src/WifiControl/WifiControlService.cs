/*
 * Per-session duplex WCF service that lets a client watch and steer Wi-Fi backup activity. Each
 * session captures its client's callback channel and subscribes to five static WifiStatus events.
 * It relays device connects and disconnects, operation starts and ends, and connection-string
 * changes to that client. Because every session subscribes, each connected client receives every
 * notification. The remaining operations delegate to the WifiStatus singleton, to ServiceInfo's
 * persisted target path or to WindowsFirewallHelper.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using System.Diagnostics;

namespace NBWcfRestLib.WifiControl
{
    /// <summary>
    /// PerSession gives each client session its own instance, and so its own callback and
    /// subscriptions.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class WifiControlService : IWifiControlService
    {
        private IWifiServiceCallback _wifiServiceCallback = null; 
        private WifiStatus _wifiStatus = WifiStatus.Instance;

        public WifiControlService()
        {
            // Must run inside a WCF operation, since OperationContext.Current supplies the calling
            // client's callback channel.
            _wifiServiceCallback = OperationContext.Current.GetCallbackChannel<IWifiServiceCallback>();

            // These are static events, so they hold references to this instance's handlers and
            // keep it reachable until StopCallback removes them.
            WifiStatus.WifiDeviceConnectedAction += OnWifiDeviceConnected;
            WifiStatus.WifiDeviceDisconnectedAction += OnWifiDeviceDisconnected;
            WifiStatus.WifiOperationStartedAction += OnWifiDeviceOperationStarted;
            WifiStatus.WifiOperationEndedAction += OnWifiDeviceOperationEnded;
            WifiStatus.WifiConnectionInfoChangeAction += OnWifiConnectionInfoStringChanged;

            // The callback proxy is also a communication object, and that is how its lifecycle
            // events are reached.
            ICommunicationObject obj = (ICommunicationObject)_wifiServiceCallback;
            obj.Closing += EventService_Closing;

            //关闭信道后，EventServer会清除客户端的这个信道。
            //如果管理切换IP地址，原有信道会因异常而关闭，从而触发Closed
            obj.Closed += EventService_Closed;
        }

        ~WifiControlService()
        {
            StopCallback();
        }

        /// <summary>
        /// 清除Wifi消息处理的回调
        /// </summary>
        private void StopCallback()
        {
            // Removing a handler that is not subscribed does nothing, so a second call, from
            // Closed and then the finalizer, has no further effect.
            try
            {
                WifiStatus.WifiDeviceConnectedAction -= OnWifiDeviceConnected;
                WifiStatus.WifiDeviceDisconnectedAction -= OnWifiDeviceDisconnected;

                WifiStatus.WifiOperationStartedAction -= OnWifiDeviceOperationStarted;
                WifiStatus.WifiOperationEndedAction -= OnWifiDeviceOperationEnded;
                WifiStatus.WifiConnectionInfoChangeAction -= OnWifiConnectionInfoStringChanged;
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        private void EventService_Closing( object sender, EventArgs e )
        {

        }

        private void EventService_Closed( object sender, EventArgs e )
        {
            // Once the client's channel has closed, unsubscribing stops further relay attempts to
            // that channel.
            StopCallback();
        }

        /// <summary>
        /// 事件处理：Wifi 设备已连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWifiDeviceConnected( object sender, WifiDeviceEventArgs e )
        {
            try
            {
                // A failed call, for example to a client that has gone away, is traced and
                // dropped, so the exception never propagates back to whoever raised the event.
                _wifiServiceCallback.WifiDeviceConnected( e.DeviceId, e.DeviceModelName );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        /// <summary>
        /// 事件处理：Wifi 设备已断开连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWifiDeviceDisconnected( object sender, WifiDeviceEventArgs e )
        {
            try
            {
                _wifiServiceCallback.WifiDeviceDisconnected( e.DeviceId, e.DeviceModelName );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        /// <summary>
        /// 事件处理：Wifi 设备操作开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWifiDeviceOperationStarted( object sender, WifiDeviceEventArgs e )
        {
            try
            {
                // Same relay pattern as the connect handlers, with the operation type added.
                _wifiServiceCallback.WifiDeviceOperationStarted( e.DeviceId,
                                                                 e.DeviceModelName, 
                                                                 e.OperationType );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        /// <summary>
        /// 事件处理：Wifi 设备操作结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWifiDeviceOperationEnded( object sender, WifiDeviceEventArgs e )
        {
            try
            {
                _wifiServiceCallback.WifiDeviceOperationEnded( e.DeviceId,
                                                                 e.DeviceModelName, 
                                                                 e.OperationType );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        /// <summary>
        /// Wifi 连接的信息字符串改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWifiConnectionInfoStringChanged( object sender, WifiConnectionInfoEventArgs e )
        {
            try
            {
                _wifiServiceCallback.WifiConnectionInfoStringModified( e.ConnectionInfoString );
            }
            catch( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        /// <summary>
        /// 获取连接的信息字符串
        /// </summary>
        /// <returns></returns>
        public string GetConnnectionString()
        {
            // Reads the shared singleton, so every session gets the same string.
            return WifiStatus.Instance.ConnectionInfoString;
        }

        /// <summary>
        /// 设置存储备份的目标路径
        /// </summary>
        /// <param name="targetPath"></param>
        public void SetTargetPath( string targetPath )
        {
            // Goes through ServiceInfo, so the folder is created and the path saved under its
            // lock; empty input is silently ignored.
            ServiceInfo.SetTargetPath( targetPath );
        }

        /// <summary>
        /// 获取存储备份的目标路径
        /// </summary>
        /// <returns></returns>
        public string GetTargetPath()
        {
            // May return null if reading the setting failed.
            return ServiceInfo.GetTargetPath();
        }

        /// <summary>
        /// 将Wifi Device的备份挪到PC端
        /// </summary>
        public void StartMovingBackups()
        {
            // The flag lives on the singleton, so one session turning it on affects all sessions.
            WifiStatus.Instance.IsPCMovingBackup = true;
        }

        /// <summary>
        /// 停止将Wifi Device的备份挪到PC端
        /// </summary>
        public void StopMovingBackups()
        {
            // Clears the same shared flag for every session.
            WifiStatus.Instance.IsPCMovingBackup = false;
        }

        /// <summary>
        /// 枚举所有连接到PC的wifi手机
        /// </summary>
        /// <returns></returns>
        public List<WifiDeviceInformation> GetConnectedDevices()
        {
            return WifiStatus.Instance.GetConnectedDevices();
        }

        /// <summary>
        /// 查询Wifi手机的操作状态
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="deviceModelName"></param>
        /// <returns></returns>
        public WifiDeviceState GetDeviceState( string deviceId, string deviceModelName )
        {
            return WifiStatus.Instance.GetDeviceState( deviceId, deviceModelName );
        }

        /// <summary>
        /// 添加Service使用的端口到Windows防火墙白名单
        /// </summary>
        public void AddServicePortToWinFireWall()
        {
            try
            {
                // Opens TCP port WindowsFirewallHelper.PortToAdd under a fixed rule name; any
                // error is only traced, so the client gets no sign of failure.
                WindowsFirewallHelper.AddPort( "BiuHTTP",
                                               WindowsFirewallHelper.PortToAdd,
                                               FirewallProtocol.tcp );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }
        }

        /// <summary>
        /// 判断Service是否被Windows防火墙阻拦
        /// </summary>
        public bool IsBlockedByFireWall()
        {
            try
            {
                return WindowsFirewallHelper.IsBlockedByFW( "BiuHTTP",
                                               WindowsFirewallHelper.PortToAdd,
                                               FirewallProtocol.tcp );
            }
            catch ( Exception error )
            {
                Trace.WriteLine( error );
            }

            // A false result means either that the port is not blocked or that the check itself
            // threw.
            return false;
        }
    }
}
