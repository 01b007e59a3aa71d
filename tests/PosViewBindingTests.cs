/*
 * Checks POS's XAML against the compiled POS types in one test. For each .xaml whose root
 * DataContext is a binding, that path is resolved on ViewModelLocator. Every element outside
 * resource sections then has its binding paths resolved, through Resolve, ItemType and Parse,
 * against the context ContextOf picks. Bound Frames and JumpCmd pages are noted along the way and
 * matched once all files are read, and after that each Locator property must be some root's
 * DataContext. All problems go into one set and are reported in a single assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using POS.ViewModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// WPF does not run here, so POS's views are checked by reading their .xaml from the source
    /// tree against the POS assembly's types: the joins from the screens to the ViewModels.
    /// </summary>
    public class PosViewBindingTests
    {
        /// <summary>
        /// Namespace of the x:Key attribute read from the Locator resource.
        /// </summary>
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// The Locator sits in App's resources; each ViewModel it serves is some view's
        /// DataContext; every binding path names public properties of that ViewModel (or, inside
        /// an item template, of the list's item type); every page a JumpCmd opens exists beside
        /// the Frame that shows it.
        /// </summary>
        [Fact]
        public void EveryViewBindsToPropertiesOfItsViewModel()
        {
            string src = FindSource();
            XElement app = XDocument.Load(Path.Combine(src, "App.xaml")).Root;
            Assert.Contains(app.Descendants(), e => e.Name.LocalName == "ViewModelLocator" && (string)e.Attribute(X + "Key") == "Locator");

            // A set, so a message raised repeatedly, as when ContextOf re-resolves one ItemsSource
            // for each element of a template, appears once.
            var faults = new HashSet<string>();
            var bound = new HashSet<string>();
            // Keyed by ViewModel; a later file with the same ViewModel replaces the folder.
            var frameFolder = new Dictionary<Type, string>();
            var jumps = new List<Tuple<Type, string, string>>();
            foreach (string file in Directory.GetFiles(src, "*.xaml", SearchOption.AllDirectories))
            {
                XElement root = XDocument.Load(file).Root;
                Dictionary<string, string> dc = Parse((string)root.Attribute("DataContext"));
                if (dc == null)
                    continue;
                bound.Add(dc["Path"]);
                // Null when the path is not on the Locator; every Resolve in this file then
                // returns null without adding further messages.
                Type vm = Resolve(typeof(ViewModelLocator), dc["Path"], file, faults);
                // Bindings in a .Resources section, such as Page.Resources, take their context
                // from where the resource is used, so they are skipped.
                foreach (XElement e in root.DescendantsAndSelf().Where(e => !e.AncestorsAndSelf().Any(a => a.Name.LocalName.EndsWith(".Resources"))))
                {
                    Type context = ContextOf(e, vm, file, faults);
                    // The root DataContext is resolved only against the Locator, never against its
                    // own ViewModel.
                    foreach (XAttribute at in e.Attributes().Where(at => at != root.Attribute("DataContext")))
                    {
                        Dictionary<string, string> b = Parse(at.Value);
                        if (b == null || b.ContainsKey("ElementName") || b.ContainsKey("Source"))
                            continue;
                        if (b.ContainsKey("RelativeSource"))
                        {
                            // Only DataContext.X aimed at a Page or Window ancestor is checked,
                            // with X resolved on the page's ViewModel; other RelativeSource
                            // bindings are skipped.
                            if (b["Path"].StartsWith("DataContext.") && (b["RelativeSource"].Contains("AncestorType=Page") || b["RelativeSource"].Contains("AncestorType=Window")))
                                Resolve(vm, b["Path"].Substring("DataContext.".Length), file, faults);
                            continue;
                        }
                        Resolve(context, b["Path"], file, faults);
                        // This file's folder is where its ViewModel's JumpCmd pages are looked up.
                        if (at.Name.LocalName == "Source" && e.Name.LocalName == "Frame")
                            frameFolder[vm] = Path.GetDirectoryName(file);
                        string parameter = (string)e.Attribute("CommandParameter");
                        if (at.Name.LocalName == "Command" && b["Path"] == "JumpCmd" && parameter != null && parameter.EndsWith(".xaml"))
                            jumps.Add(Tuple.Create(vm, parameter, file));
                    }
                    // Null without an ItemsSource binding; the null then passes through Resolve
                    // and ItemType, so the member paths go unchecked.
                    Dictionary<string, string> items = Parse((string)e.Attribute("ItemsSource"));
                    foreach (string member in new[] { "DisplayMemberPath", "SelectedValuePath" }.Select(n => (string)e.Attribute(n)).Where(m => m != null))
                        Resolve(ItemType(Resolve(context, items?["Path"], file, faults)), member, file, faults);
                }
            }
            foreach (var jump in jumps)
            {
                if (!frameFolder.TryGetValue(jump.Item1, out string folder))
                {
                    faults.Add($"{jump.Item3}: no Frame shows {jump.Item1.Name}.pageContext");
                    continue;
                }
                string page = Path.GetFullPath(Path.Combine(folder, jump.Item2.Replace('\\', '/')));
                // WPF finds pack URIs whatever their case, so Set.xaml opens set.xaml.
                if (!Directory.Exists(Path.GetDirectoryName(page)) || !Directory.GetFiles(Path.GetDirectoryName(page)).Any(f => string.Equals(f, page, StringComparison.OrdinalIgnoreCase)))
                    faults.Add($"{jump.Item3}: JumpCmd opens {jump.Item2}, which is missing");
            }
            // GetProperties includes public static properties as well as instance ones, and each
            // name must equal a whole DataContext path.
            foreach (PropertyInfo vmProperty in typeof(ViewModelLocator).GetProperties())
                if (!bound.Contains(vmProperty.Name))
                    faults.Add($"no view takes Locator.{vmProperty.Name} as DataContext");
            Assert.True(faults.Count == 0, string.Join(Environment.NewLine, faults.Select(f => f.Replace(src, ""))));
        }

        /// <summary>
        /// The type a binding on e starts from: the item type of the nearest list whose template
        /// holds e, else the page's ViewModel. Null where it cannot be told.
        /// </summary>
        static Type ContextOf(XElement e, Type vm, string file, HashSet<string> faults)
        {
            // child stays one level below a, so the test below sees whether the way up from e
            // passes through a property element of a.
            XElement child = e;
            for (XElement a = e.Parent; a != null; child = a, a = a.Parent)
            {
                Dictionary<string, string> items = Parse((string)a.Attribute("ItemsSource"));
                // For example, a TextBlock in a DataTemplate under ListBox.ItemTemplate of a
                // ListBox bound to Orders takes the item type of Orders; the list's own
                // ItemsSource is resolved from the list's context, so nested lists compose.
                if (items != null && child.Name.LocalName.StartsWith(a.Name.LocalName + "."))
                    return ItemType(Resolve(ContextOf(a, vm, file, faults), items["Path"], file, faults));
            }
            return vm;
        }

        /// <summary>
        /// Walks a dotted path one public instance property at a time and returns the last
        /// property's type; an empty path returns the type unchanged.
        /// </summary>
        static Type Resolve(Type type, string path, string file, HashSet<string> faults)
        {
            // A null input means the chain broke where a message was already added.
            if (type == null || path == null)
                return null;
            foreach (string name in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    faults.Add($"{file}: {type.Name} has no public property {name} (path {path})");
                    // Later names in the same path are not checked.
                    return null;
                }
                try
                {
                    type = property.PropertyType;
                }
                catch (Exception)
                {
                    // A WPF type such as Visibility, which Mono cannot load: nothing is bound below it here.
                    return null;
                }
            }
            return type;
        }

        /// <summary>
        /// Including the type itself covers a property declared as IEnumerable&lt;T&gt;, whose own
        /// interfaces do not list it: List&lt;Order&gt; gives Order, string gives char, and a
        /// non-generic or null list gives null.
        /// </summary>
        static Type ItemType(Type list)
        {
            return list?.GetInterfaces().Concat(new[] { list })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                ?.GetGenericArguments()[0];
        }

        /// <summary>
        /// "{Binding a.b, Mode=OneWay, RelativeSource={...}}" as Path plus the named parts; null
        /// when the value is no binding.
        /// </summary>
        static Dictionary<string, string> Parse(string value)
        {
            if (value == null || !(value.StartsWith("{Binding ") || value == "{Binding}"))
                return null;
            // Drops {Binding and the final brace; {Binding} leaves an empty body, so Path stays
            // empty.
            string body = value.Substring(8, value.Length - 9);
            var parts = new Dictionary<string, string> { ["Path"] = "" };
            int depth = 0, start = 0;
            for (int i = 0; i <= body.Length; i++)
            {
                // Commas split only outside braces, keeping RelativeSource={RelativeSource
                // AncestorType=Page} whole; i equal to the length flushes the last part.
                if (i == body.Length || (body[i] == ',' && depth == 0))
                {
                    string part = body.Substring(start, i - start).Trim();
                    int eq = part.IndexOf('=');
                    // A part with no = is the path, Path=a.b lands on the same key, and one
                    // starting with = is dropped; splitting at the first = keeps any nested = in
                    // the value.
                    if (eq < 0 && part.Length > 0)
                        parts["Path"] = part;
                    else if (eq > 0)
                        parts[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
                    start = i + 1;
                }
                else if (body[i] == '{')
                    depth++;
                else if (body[i] == '}')
                    depth--;
            }
            return parts;
        }

        static string FindSource()
        {
            // Trimming the trailing separator makes GetDirectoryName step to the parent; it
            // returns null above the root, which ends the loop and leads to the throw.
            for (string dir = AppDomain.CurrentDomain.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\')))
            {
                string src = Path.Combine(dir, "004_POS", "src");
                if (Directory.Exists(src))
                    return src;
            }
            throw new DirectoryNotFoundException("004_POS/src above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
