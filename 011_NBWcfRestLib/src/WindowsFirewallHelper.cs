/*
 * Adds and removes Windows Firewall entries for the running program, and checks whether inbound
 * traffic would be blocked. It works through COM firewall objects created from their ProgIDs. On
 * Vista or newer, AddPort creates an INetFwPolicy2 rule under one fixed group name; on older
 * systems it adds to the INetFwMgr globally open ports list. AddPort first asks
 * IsServiceAllowedByFW and returns early when the service already counts as allowed. The static
 * IsGlobalPortAdded and portToAdd values carry state from AddPort to DeletePort, and each public
 * method catches exceptions and writes them to Trace instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NetFwTypeLib;

namespace NBWcfRestLib
{
    public class WindowsFirewallHelper
    {
        /// <summary>
        /// Starts true. Only the pre-Vista branch of AddPort sets it true again, and only AddPort's
        /// catch sets it false; the Vista branch leaves it unchanged.
        /// </summary>
        private static bool isGlobalPortAdded    = true;
        public static bool IsGlobalPortAdded
        {
            get
            {
                return isGlobalPortAdded;
            }

            set
            {
                isGlobalPortAdded = value;
            }
        }

        /// <summary>
        /// Initial value of portToAdd, used until AddPort records a port.
        /// </summary>
        private static readonly int defaultPort  = 8231;
        /// <summary>
        /// Records the port of the last AddPort call that failed or opened a global port. DeletePort removes an entry only when
        /// asked for this same port while IsGlobalPortAdded is true.
        /// </summary>
        private static int portToAdd  = defaultPort;

        /// <summary>
        /// Wildcard values a rule's LocalPorts or ApplicationName may hold. IsPortIncluded and
        /// IsApplicationIncluded treat a match, ignoring case, as covering every port or every
        /// program.
        /// </summary>
        private static string strAnyPort         = "*";
        private static string strAnyApplication  = "*";

        public static int PortToAdd
        {
            get
            {
                return portToAdd;
            }

            set
            {
                portToAdd = value;
            }
        }

        #region Public

        public static void AddPort(string name, int port, FirewallProtocol protocol)
        {
            try
            {
                // IsServiceAllowedByFW also returns true when it fails, so an error during the
                // check makes AddPort add nothing.
                if (IsServiceAllowedByFW(name, port, protocol))
                {
                    return;
                }

                if (UtilityFunctions.IsWindowsVistaOrNewer)
                {
                    // Builds an allow rule tied to this process's executable path and the fixed
                    // group name, rather than to a local port. The rule therefore covers whatever
                    // port that program uses, for the protocol set below.
                    INetFwRule firewallRule = (INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"));
                    firewallRule.Enabled = true;
                    firewallRule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                    firewallRule.Protocol = 6;
                    firewallRule.Name = name;
                    firewallRule.Grouping = "Ellemex TalriZa Service";
                    firewallRule.ApplicationName = Process.GetCurrentProcess().MainModule.FileName;

                    INetFwPolicy2 pol = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                    // Profiles is a bit mask of Domain and Private, so this rule does not apply in
                    // the Public profile that IsBlockedByFW examines.
                    firewallRule.Profiles = (int)(NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN | NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE);
                    // The rule is added only when the policy exposes a rule collection, but
                    // EnableRuleGroup runs either way.
                    if (pol.Rules != null)
                    {
                        pol.Rules.Add(firewallRule);
                    }

                    // Enables every rule carrying this grouping in the Domain and Private
                    // profiles, including rules added under the same group earlier.
                    pol.EnableRuleGroup(firewallRule.Profiles, firewallRule.Grouping, true);
                }
                else
                {
                    // On older systems, the port is opened globally in the current profile for all
                    // source addresses. It is then recorded so DeletePort can remove it later.
                    INetFwMgr mgr   = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                    INetFwOpenPort  portToOpen  = (INetFwOpenPort)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwOpenPort"));
                    portToOpen.Name     = name;
                    portToOpen.Port     = port;
                    // The FirewallProtocol value is cast straight to NET_FW_IP_PROTOCOL_, so its
                    // numeric values must match that enum's.
                    portToOpen.Protocol = (NET_FW_IP_PROTOCOL_)protocol;
                    portToOpen.Scope    = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                    portToOpen.Enabled  = true;

                    mgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(portToOpen);
                    IsGlobalPortAdded = true;
                    PortToAdd = port;
                }
            }
            catch (Exception e)
            {
                // On any failure the port is still recorded, but IsGlobalPortAdded is cleared,
                // which keeps DeletePort from removing it.
                Trace.WriteLine(e);
                PortToAdd = port;
                IsGlobalPortAdded = false;
            }
        }

        /// <summary>
        /// Check whether the item int property contains the bit.
        /// </summary>
        /// <param name="property">The item property numeric value.</param>
        /// <param name="bit">The bit will be checked.</param>
        /// <returns>True indicates the item property contains the bit. Otherwise, contains not.</returns>
        private static bool HasBit(int property, int bit)
        {
            // For example, property 6 with bit 2 gives 6 & 2 = 2, which is true; property 5 with
            // bit 2 gives 0, which is false.
            return (property & bit) == bit;
        }

        /// <summary>
        /// Returns true, meaning AddPort should skip, in three cases. On Vista or newer, the fixed
        /// group is already enabled for the current profiles, or the firewall is off in every
        /// current profile type. Otherwise, an enabled matching entry is found in the globally open
        /// ports list. Any exception also yields true.
        /// </summary>
        private static bool IsServiceAllowedByFW(string name, int port, FirewallProtocol protocol)
        {
            try
            {
                if (UtilityFunctions.IsWindowsVistaOrNewer)
                {
                    INetFwPolicy2 pol   = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                    if (pol != null && pol.IsRuleGroupEnabled(pol.CurrentProfileTypes,"Ellemex TalriZa Service"))
                    {
                        return true;
                    }

                    bool isShouldAdd = false;
                    if (pol != null)
                    {
                        // Checks Private, then Domain, then Public. The first profile that is both
                        // current and has the firewall on sets isShouldAdd.
                        isShouldAdd = HasBit(pol.CurrentProfileTypes, (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE) 
                            && pol.get_FirewallEnabled(NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE);
                        if (!isShouldAdd)
                        {
                            isShouldAdd = pol != null && HasBit(pol.CurrentProfileTypes, (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN) 
                                && pol.get_FirewallEnabled(NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN);
                        }
                        if (!isShouldAdd)
                        {
                            isShouldAdd = pol != null && HasBit(pol.CurrentProfileTypes, (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC)
                                && pol.get_FirewallEnabled(NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC);
                        }
                        if (!isShouldAdd)
                        {
                            // No current profile has the firewall on, so there is nothing to open.
                            return true;
                        }
                    }
                }

                // Reached on older systems, and on newer ones when the firewall is on in a current
                // profile. A match needs the same name, port and protocol, the enabled state, and
                // all-addresses scope.
                INetFwMgr mgr = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                bool retResult = false;
                foreach(INetFwOpenPort item in mgr.LocalPolicy.CurrentProfile.GloballyOpenPorts)
                {
                    if (item != null
                        && item.Enabled
                        && item.Name == name
                        && item.Port == port
                        && item.Protocol == (NET_FW_IP_PROTOCOL_)protocol
                        && item.Scope == NET_FW_SCOPE_.NET_FW_SCOPE_ALL)
                    {
                        retResult = true;
                        break;
                    }
                }

                return retResult;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }

            return true;
        }

        public static bool IsBlockedByFW(string name, int port, FirewallProtocol protocol)
        {
            try
            {
                if (UtilityFunctions.IsWindowsVistaOrNewer)
                {
                    INetFwPolicy2 fwPolicy2 = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                    // Returns true only on Vista or newer, and only when Public is the sole
                    // current profile type and its firewall is on. Other profile combinations,
                    // older systems and exceptions all give false.
                    if (fwPolicy2 == null || fwPolicy2.CurrentProfileTypes != (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC
                        || !fwPolicy2.get_FirewallEnabled(NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC))
                    {
                        return false;
                    }

                    // An enabled group, such as the one AddPort creates, counts as not blocked.
                    if (fwPolicy2.IsRuleGroupEnabled(fwPolicy2.CurrentProfileTypes, "Ellemex TalriZa Service"))
                    {
                        return false;
                    }

                    INetFwRules fwRules = fwPolicy2.Rules;
                    // A null or empty rule collection counts as blocked, since no allow rule can
                    // match.
                    if (fwRules == null)
                    {
                        return true;
                    }
                    int number = fwRules.Count;
                    if (number == 0)
                    {
                        return true;
                    }

                    bool bSetCurrent = false;
                    string strAssistantExe  = Process.GetCurrentProcess().MainModule.FileName;
                    
                    // Walks the rules with an explicit enumerator, and the loop ends once Current
                    // is not an INetFwRule.
                    System.Collections.IEnumerator enumerator = fwRules.GetEnumerator();
                    enumerator.MoveNext();
                    INetFwRule fwRule = enumerator.Current as INetFwRule;
                    while (fwRule != null)
                    {
                        // A matching block rule returns true at once, so it outweighs any allow
                        // rule, even one already seen.
                        if (IsExplictlyBlockedByFwRule(fwRule, strAssistantExe, port, protocol))
                        {
                            return true;
                        }

                        if (IsAllowedByFwRule(fwRule, strAssistantExe, port, protocol))
                        {
                            bSetCurrent = true;
                        }

                        enumerator.MoveNext();
                        fwRule = enumerator.Current as INetFwRule;
                    }
                    
                    // With no matching block rule, the port counts as blocked unless at least one
                    // allow rule covered this executable, port and protocol.
                    return !bSetCurrent;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }

            return false;
        }

        /// <summary>
        /// Uses the older manager API to authorize an executable in the current profile's
        /// application list. It then scans that list, comparing each entry to app by reference, and
        /// adds app again if no entry is that same object.
        /// </summary>
        public static void AddApp(string name, string executablePath)
        {
            try
            {
                INetFwMgr mgr   = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                INetFwAuthorizedApplication app = (INetFwAuthorizedApplication)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
                app.Name        = name;
                app.ProcessImageFileName    = executablePath;
                app.Enabled     = true;

                mgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(app);

                bool bExist = false;
                foreach (INetFwAuthorizedApplication item in mgr.LocalPolicy.CurrentProfile.AuthorizedApplications)
                {
                    if (app == item)
                    {
                        bExist = true;
                        break;
                    }
                }

                if (!bExist)
                {
                    mgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(app);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Acts only on the current profile's globally open ports list, which the pre-Vista AddPort
        /// fills. Rules created by the Vista branch are not touched.
        /// </summary>
        public static void DeletePort(int port, FirewallProtocol protocol)
        {
            try
            {
                if (IsGlobalPortAdded && port == PortToAdd)
                {
                    INetFwMgr mgr   = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                    mgr.LocalPolicy.CurrentProfile.GloballyOpenPorts.Remove(port, (NET_FW_IP_PROTOCOL_)protocol);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        public static void DeleteApp(string executablePath)
        {
            try
            {
                INetFwMgr mgr   = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
                // Removes the authorized application registered under this image path from the
                // current profile. Errors are only traced.
                mgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Remove(executablePath);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        #endregion Public

        #region Private

        private static bool IsSameFWEnabledPort(INetFwOpenPort openPort1,INetFwOpenPort openPort2)
        {
            try
            {
                // True only when both ports are non-null and enabled, with the same name, protocol
                // and port number. Scope is not compared, unlike the match in
                // IsServiceAllowedByFW.
                return openPort1 != null && openPort2 != null && openPort1.Enabled && openPort2.Enabled && openPort1.Name == openPort2.Name
                        && openPort1.Protocol == openPort2.Protocol && openPort1.Port == openPort2.Port;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }

            return false;
        }

        private static bool IsAllowedByFwRule(INetFwRule fwRule, string executablePath, int port, FirewallProtocol protocol)
        {
            if (fwRule == null)
            {
                return false;
            }

            try
            {
                // Keeps only enabled, inbound, non-block rules whose protocol equals the given one
                // or is the any-protocol value. Any exception counts as no match.
                if (!fwRule.Enabled
                        || fwRule.Action == NET_FW_ACTION_.NET_FW_ACTION_BLOCK
                        || fwRule.Direction != NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN
                        || (fwRule.Protocol != (int)protocol && fwRule.Protocol != (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY))
                {
                    return false;
                }

                // The Public bit must be set. For example, a rule limited to Domain and Private is
                // ignored, because IsBlockedByFW only runs for Public.
                if ((fwRule.Profiles & (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC) != (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC)
                {
                    return false;
                }

                return IsApplicationIncluded(fwRule.ApplicationName, executablePath) 
                        && IsPortIncluded(fwRule.LocalPorts, port);
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsExplictlyBlockedByFwRule(INetFwRule fwRule, string executablePath, int port, FirewallProtocol protocol)
        {
            if (fwRule == null)
            {
                return false;
            }

            try
            {
                // Applies the same tests as IsAllowedByFwRule but requires a block action, so one
                // rule can never satisfy both.
                if (!fwRule.Enabled
                        || !fwRule.Action.Equals(NET_FW_ACTION_.NET_FW_ACTION_BLOCK)
                        || fwRule.Direction != NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN)
                {
                    return false;
                }

                if ((fwRule.Profiles & (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC) != (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC)
                {
                    return false;
                }

                if (fwRule.Protocol != (int)protocol && fwRule.Protocol != (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY)
                {
                    return false;
                }

                return IsApplicationIncluded(fwRule.ApplicationName, executablePath)
                        && IsPortIncluded(fwRule.LocalPorts, port);
            }
            catch (Exception)
            {
            }

            return false;
        }

        private static bool IsApplicationIncluded(string ruleApplicationName, string currentApplicationName)
        {
            // An empty or wildcard program name covers every program. Otherwise the full paths
            // must be equal, ignoring case.
            return string.IsNullOrEmpty(ruleApplicationName)
                    || ruleApplicationName.Equals(strAnyApplication, StringComparison.OrdinalIgnoreCase)
                    || ruleApplicationName.Equals(currentApplicationName, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsPortIncluded(string portsString, int nPort)
        {
            try
            {
                // Matches an empty list, the wildcard or the exact port. Otherwise the port must
                // be one comma-separated item: "80,443" matches 443, while a range such as
                // "400-500" does not.
                if (string.IsNullOrEmpty(portsString)
                    || portsString.Equals(strAnyPort,StringComparison.OrdinalIgnoreCase)
                    || portsString.Equals(nPort.ToString(),StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                string[] lstPorts   = portsString.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in lstPorts)
                {
                    if (item.Equals(nPort.ToString(),StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        #endregion Private
    }
}
