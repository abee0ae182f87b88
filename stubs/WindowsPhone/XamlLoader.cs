// Stand-in for the Windows Phone platform: the XAML loader behind Application.LoadComponent. It builds the tree of
// the stand-in's elements from the XAML embedded in the app, sets plain values, wires events to the x:Class and
// registers every x:Name; what the stand-in has no class or property for (layout, styles, resources' lookups,
// templates, bindings, animations) is passed over.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string ClrNamespace = "clr-namespace:";

        // "/Assembly;component/Page.xaml" and "/Page.xaml" both name the resource Page.xaml in the app's assembly.
        internal static XElement Read(Assembly assembly, string path)
        {
            int component = path.IndexOf("component/");
            using (Stream xaml = assembly.GetManifestResourceStream((component < 0 ? path : path.Substring(component + 10)).TrimStart('/')))
                return xaml == null ? null : XDocument.Load(xaml).Root;
        }

        internal static void Load(object component, Uri resourceLocator)
        {
            Dictionary<string, object> scope = new Dictionary<string, object>();
            if (component is FrameworkElement element)
                element.NameScope = scope;
            Fill(component, Read(component.GetType().Assembly, resourceLocator.OriginalString), component, scope);
        }

        private static void Fill(object target, XElement element, object component, Dictionary<string, object> scope)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                {
                    scope[attribute.Value] = target;
                    if (target is FrameworkElement named)
                        named.Name = attribute.Value;
                }
                else if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains('.'))
                {
                    Set(target, attribute.Name.LocalName, attribute.Value, component);
                }
            }

            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    object content = Create(child, component, scope);
                    // A child under any other element, such as items written inside a ListBox, is
                    // dropped here, where Silverlight's parser adds it to that element's content
                    // or fails.
                    if (target is Panel panel && content != null)
                        panel.Children.Add((UIElement)content);
                    else if (target is ContentControl control && content != null)
                        control.Content = content;
                    continue;
                }

                // a property element, such as ApplicationBar or its MenuItems; one the target lacks still registers names
                PropertyInfo property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                foreach (XElement valueElement in child.Elements())
                {
                    object value = Create(valueElement, component, scope);
                    if (value == null || property == null)
                        continue;
                    if (property.GetValue(target) is IList list)
                        list.Add(value);
                    else
                        property.SetValue(target, value);
                }
            }
        }

        private static object Create(XElement element, object component, Dictionary<string, object> scope)
        {
            Type type = Resolve(element.Name);
            if (type == null)
                return null;
            object created = Activator.CreateInstance(type);
            Fill(created, element, component, scope);
            return created;
        }

        private static Type Resolve(XName name)
        {
            if (name.NamespaceName == Presentation)
                return typeof(XamlLoader).Assembly.GetExportedTypes().FirstOrDefault(t => t.Name == name.LocalName && t.Namespace.StartsWith("System.Windows"));
            if (!name.NamespaceName.StartsWith(ClrNamespace))
                return null;
            // The ;assembly= part is dropped and every loaded assembly is searched instead of the
            // named one. A type in an assembly not yet loaded gives null, so its element and its
            // subtree are skipped.
            string fullName = name.NamespaceName.Substring(ClrNamespace.Length).Split(';')[0] + "." + name.LocalName;
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        private static void Set(object target, string name, string value, object component)
        {
            EventInfo handler = target.GetType().GetEvent(name);
            if (handler != null)
            {
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, value));
                return;
            }

            PropertyInfo property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite || value.StartsWith("{"))
                return;
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // A value that does not convert is dropped without a word. Height="Auto" thus leaves
            // Height at 0 here, where Silverlight reads Auto as NaN, its default.
            try
            {
                property.SetValue(target, type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                // a value the stand-in cannot read, such as Height="Auto"
            }
        }
    }
}
