/*
 * Marks enum fields with the id of the resource that holds their display text, and looks that
 * attribute up for a given enum value.
 */
using System;
using System.Linq;
using System.Windows;

namespace PRIVALIN.Resources
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public class ResourceKeyAttribute : Attribute
    {
        public ResourceKeyAttribute()
        {
        }

        public ResourceKeyAttribute(string resourceId)
        {
            ResourceId = resourceId;
        }

        public string ResourceId { get; }


        public static ResourceKeyAttribute GetAttribute(object value)
        {
            if (value == null)
                return null;

            var name = value.ToString();
            var enumType = value.GetType();

            // First throws when the name matches no member, for example an undefined numeric enum
            // value that ToString renders as digits.
            var memInfo = enumType.GetMember(name).First();
            
            var attributes = memInfo.GetCustomAttributes(typeof(ResourceKeyAttribute), false);

            return attributes.FirstOrDefault() as ResourceKeyAttribute;
        }
    }
}
