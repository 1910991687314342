// Stand-in for the Eto.Serialization.Xaml package, which no registry serves. It holds only
// XamlReader.Load<T>(T instance), which reads the embedded "<full type name>.xeto" view into
// that instance: x:Name fills the field of that name, an attribute naming an event binds the
// root's method of that name, other attributes set properties, and child elements go to the
// element's content property.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Eto.Serialization.Xaml
{
    public static class XamlReader
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Load<T>(T instance)
        {
            var type = typeof(T);
            using (var stream = type.Assembly.GetManifestResourceStream(type.FullName + ".xeto"))
            {
                Fill(instance, XElement.Load(stream), instance, type);
            }
        }

        private static void Fill(object target, XElement element, object root, Type rootType)
        {
            var type = target.GetType();
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                var eventInfo = type.GetEvent(name);
                if (attribute.Name.NamespaceName == XamlNamespace)
                {
                    if (name == "Name")
                        rootType.GetField(attribute.Value, AnyInstance | BindingFlags.DeclaredOnly).SetValue(root, target);
                }
                else if (eventInfo != null)
                {
                    var method = rootType.GetMethod(attribute.Value, AnyInstance);
                    eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, method));
                }
                else
                {
                    // Named in full: Eto has a TypeDescriptor of its own, which this namespace would find first.
                    var property = type.GetProperty(name);
                    var converter = System.ComponentModel.TypeDescriptor.GetConverter(property.PropertyType);
                    property.SetValue(target, converter.ConvertFromInvariantString(attribute.Value));
                }
            }

            var content = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true)
                              .Cast<ContentPropertyAttribute>().FirstOrDefault();
            var contentProperty = content == null ? null : type.GetProperty(content.Name);
            foreach (var childElement in element.Elements())
            {
                var childType = typeof(Forms.Control).Assembly.GetType("Eto.Forms." + childElement.Name.LocalName, true);
                var child = Activator.CreateInstance(childType);
                Fill(child, childElement, root, rootType);

                if (contentProperty.GetValue(target) is IList list && !contentProperty.PropertyType.IsInstanceOfType(child))
                    list.Add(child);
                else
                    contentProperty.SetValue(target, child);
            }
        }
    }
}
