/*
 * Copies property values by name from one object to another through reflection, assigning settable
 * properties directly and appending items into read-only list properties that can still grow. Both
 * objects are read by their runtime types, so a subclass's extra members take part.
 */
using Quasaren.Core.Business.Models.Entities;
using System.Linq;
using System.Reflection;
using System.Collections;

namespace Quasaren.Core.Business.Services
{
    /// <summary>
    /// Used for load test class for future data access static class
    /// </summary>
    public static class EntityHelper
    {
        public static void CopyEntityPropertiesToAnotherEntity<tEntity>(tEntity entitySource, tEntity entityDestination)
        {
            // Both arguments must be non-null, since GetType is called on each.
            PropertyInfo[] sourceProperties = entitySource.GetType().GetProperties();
            PropertyInfo[] destProperties = entityDestination.GetType().GetProperties();

            foreach (var prop in sourceProperties)
            {                
                // Matching is by exact name only, and a source property with no destination
                // property of that name is skipped.
                var destProp = destProperties.FirstOrDefault(e => e.Name == prop.Name);
                if (destProp != null)
                {
                    if (destProp.CanWrite)
                    {
                        // The value is assigned as is, so a reference-type property ends up
                        // pointing at the source's object.
                        destProp.SetValue(entityDestination, prop.GetValue(entitySource, null),null);
                    }
                    else
                    {
                        // are we dealing with an IList
                        if (typeof(IList).IsAssignableFrom(destProp.PropertyType))
                        {
                            var destIlist = destProp.GetValue(entityDestination, null) as IList;
                            var sourceIlist = prop.GetValue(entitySource, null) as IList;
                            // Items are appended, not replaced: a destination list holding 2 items
                            // and a source holding 3 ends with 5.
                            if (destIlist != null && sourceIlist != null && !ReferenceEquals(destIlist, sourceIlist) && !destIlist.IsFixedSize && !destIlist.IsReadOnly)
                            {
                                foreach (var obj in sourceIlist)
                                    destIlist.Add(obj);
                            }
                        }
                    }
                }
            }
        }

        public static void CopyEntityPropertiesToAnotherEntity(BaseEntity entitySource, BaseEntity entityDestination)
        {
            CopyEntityPropertiesToAnotherEntity<BaseEntity>(entitySource, entityDestination);
        }
    }
}
