/*
 * Lets enum members carry display text: Description is attached to a member, and GetDescription
 * finds it by reflection or falls back to the member's name.
 */
using System;
using System.Reflection;

namespace NBWcfRestLib.Common
{
	/// <summary>
	/// Custom attribute Description.
	/// 自定义特性类,用于枚举的扩展属性
	/// </summary>
    class Description : Attribute
    {
        public string Text;
        public Description( string text )
        {
            this.Text = text;
        }

        public Description( int resID )
        {

        }
    }

    /// <summary>
    /// 扩展方法,用于获取枚举的扩展属性
    /// </summary>
    static class EnumExtension
    {
        public static String GetDescription( this Enum obj )
        {
            Type t = obj.GetType();
            // Looks the member up by its ToString name, so an undefined value like 5 or a flags
            // mix like "A, B" matches nothing and comes back as that text.
            MemberInfo[] members = t.GetMember( obj.ToString() );
            if ( members != null && members.Length > 0 )
            {
                object[] arrObj = members[0].GetCustomAttributes( typeof( Description ), false );
                if ( arrObj != null && arrObj.Length > 0 )
                    return ( (Description) arrObj[0] ).Text;
            }
            return obj.ToString();
        }
    }
}
