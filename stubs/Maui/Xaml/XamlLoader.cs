// Stand-in for MAUI's runtime XAML loader: reads the embedded .xaml of a class and builds its tree by reflection.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Xaml;

/// <summary>
/// Builds an object tree from the embedded .xaml whose x:Class names the calling type. The
/// assembly's .xaml resources are scanned once and cached by class name. A XamlReader then fills
/// the given object from the root element: it creates children by reflection, sets plain, bindable
/// and attached properties, wires events and resolves markup extensions. Afterwards it registers
/// the x:Name entries it met on the root. Nested readers are handed the stack of objects being
/// built, so StaticResource lookups see enclosing Resources, and a DataTemplate keeps a copy of
/// that stack to build its content later.
/// </summary>
public static class Extensions
{
    static readonly Dictionary<Assembly, Dictionary<string, string>> classes = new();

    public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
    {
        var asm = callingType.Assembly;
        Dictionary<string, string> map;
        lock (classes)
            if (!classes.TryGetValue(asm, out map))
                classes[asm] = map = asm.GetManifestResourceNames().Where(n => n.EndsWith(".xaml"))
                    .Select(n => (n, m: Regex.Match(new StreamReader(asm.GetManifestResourceStream(n)).ReadToEnd(), "x:Class\\s*=\\s*\"([^\"]+)\"")))
                    .Where(t => t.m.Success).GroupBy(t => t.m.Groups[1].Value).ToDictionary(g => g.Key, g => g.First().n);
        if (!map.TryGetValue(callingType.FullName, out var res))
            throw new XamlParseException($"No embedded .xaml has x:Class=\"{callingType.FullName}\"");
        new XamlReader(asm, res, new List<object>(), view).Load(view);
        return view;
    }
}

sealed class XamlReader(Assembly asm, string file, List<object> stack, object root)
{
    const string X = "http://schemas.microsoft.com/winfx/2009/xaml", Maui = "http://schemas.microsoft.com/dotnet/2021/maui";
    static readonly string[] MauiNs = { "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui", "Microsoft.Maui.Graphics" };
    /// <summary>
    /// Only attributes in these two design namespaces are skipped; a prefix listed in mc:Ignorable
    /// under any other namespace throws as an unknown namespace, where MAUI skips every prefix that
    /// mc:Ignorable lists.
    /// </summary>
    static readonly HashSet<string> Ignorable = new() { "http://schemas.microsoft.com/expression/blend/2008", "http://schemas.openxmlformats.org/markup-compatibility/2006" };
    /// <summary>
    /// Named sizes become these fixed numbers for any double target, where MAUI converts them only
    /// for font sizes and takes the value from the platform.
    /// </summary>
    static readonly Dictionary<string, double> NamedSizes = new()
    { ["Default"] = 14, ["Micro"] = 10, ["Small"] = 14, ["Medium"] = 17, ["Large"] = 22, ["Body"] = 16, ["Header"] = 14, ["Title"] = 24, ["Subtitle"] = 16, ["Caption"] = 12 };
    static readonly Dictionary<string, Type> types = new();
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
    static readonly object Unset = new();

    readonly Dictionary<string, object> names = new();
    readonly HashSet<XAttribute> used = new();

    XElement Parse()
    {
        using var s = asm.GetManifestResourceStream(file) ?? throw new XamlParseException($"No embedded resource {file}");
        try { return XDocument.Load(s, LoadOptions.SetLineInfo).Root; }
        catch (XmlException e) { throw new XamlParseException($"{file}: {e.Message}", e); }
    }

    public object Load(object target)
    {
        Fill(target, Parse());
        Scope(target);
        return target;
    }

    void Scope(object top)
    {
        if (top is Element el) foreach (var (k, v) in names) el.RegisterName(k, v);
    }

    XamlParseException Error(XObject at, string msg, Exception inner = null)
    {
        var li = (IXmlLineInfo)at;
        return new XamlParseException($"{file}({li?.LineNumber},{li?.LinePosition}): {msg}", inner);
    }

    // ---- types
    Type TypeOf(string ns, string name, XObject at)
    {
        // Only these five x: types are known; other x: types MAUI accepts, such as x:Array, throw
        // here.
        if (ns == X)
            return name switch
            {
                "String" => typeof(string), "Double" => typeof(double), "Int32" => typeof(int), "Boolean" => typeof(bool), "Object" => typeof(object),
                _ => throw Error(at, $"Unknown x:{name}")
            };
        var spaces = ns == Maui ? MauiNs
            : ns.StartsWith("clr-namespace:") ? new[] { ns[14..].Split(';')[0].Trim() } : throw Error(at, $"Unknown XML namespace {ns}");
        lock (types)
        {
            if (types.TryGetValue(ns + "|" + name, out var t)) return t;
            Type Find(IEnumerable<Assembly> asms) => spaces.SelectMany(sp => asms.Select(a => a.GetType(sp + "." + name))).FirstOrDefault(x => x != null);
            t = Find(AppDomain.CurrentDomain.GetAssemblies().Append(typeof(Color).Assembly)) ?? Find(asm.GetReferencedAssemblies().Select(Assembly.Load));
            if (t != null) return types[ns + "|" + name] = t;
        }
        throw Error(at, $"Unknown type {name} in {ns}");
    }

    Type TypeName(XElement ctx, string qname, XObject at)
    {
        var i = qname.IndexOf(':');
        var ns = i < 0 ? ctx.GetDefaultNamespace() : ctx.GetNamespaceOfPrefix(qname[..i]) ?? throw Error(at, $"Unknown prefix in {qname}");
        return TypeOf(ns.NamespaceName, qname[(i + 1)..].Trim(), at);
    }

    static PropertyInfo Prop(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
            if (t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) is { } p && p.GetIndexParameters().Length == 0) return p;
        return null;
    }

    static BindableProperty Bindable(Type t, string name) =>
        t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;

    static string ContentProperty(Type t)
    {
        for (; t != null; t = t.BaseType)
            if (t.GetCustomAttribute<ContentPropertyAttribute>(false) is { } a) return a.Name;
        return null;
    }

    // ---- building
    object Build(XElement e)
    {
        var ln = e.Name.LocalName;
        if (ln == "OnPlatform" && e.Name.NamespaceName == Maui) return OnPlatform(e);
        var type = TypeOf(e.Name.NamespaceName, ln, e);
        if (!e.HasElements && e.Value.Trim() is { Length: > 0 } text && ContentProperty(type) == null)
            return Convert(text, type, e);
        if (type == typeof(DataTemplate)) return Template(e);
        var obj = Create(type, e);
        Fill(obj, e);
        return obj;
    }

    object Create(Type type, XElement e)
    {
        // A type with no parameterless constructor is built from the constructor with the most
        // parameters whose names all match plain attributes, ignoring case. x:Arguments, which
        // MAUI reads for this, is not supported and fails as an unknown x: type.
        if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
        var attrs = e.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None).ToList();
        foreach (var c in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
        {
            var ps = c.GetParameters();
            var args = ps.Select(p => attrs.FirstOrDefault(a => string.Equals(a.Name.LocalName, p.Name, StringComparison.OrdinalIgnoreCase))).ToList();
            if (ps.Length == 0 || args.Any(a => a == null)) continue;
            var obj = c.Invoke(ps.Select((p, i) => Coerce(Value(args[i].Value, e, args[i]), p.ParameterType, args[i])).ToArray());
            used.UnionWith(args);
            return obj;
        }
        throw Error(e, $"{type.Name} has no constructor the XAML can call");
    }

    void Fill(object obj, XElement e)
    {
        stack.Add(obj);
        try
        {
            foreach (var a in e.Attributes())
            {
                if (a.IsNamespaceDeclaration || used.Contains(a) || Ignorable.Contains(a.Name.NamespaceName)) continue;
                var n = a.Name.LocalName;
                if (a.Name.NamespaceName == X)
                {
                    if (n == "Name") { names[a.Value] = obj; if (obj is Element named) named.StyleId = a.Value; }
                    else if (n is not ("Class" or "Key" or "DataType" or "FieldModifier" or "TypeArguments" or "ClassModifier")) throw Error(a, $"Unknown x:{n}");
                    continue;
                }
                try
                {
                    if (obj is ResourceDictionary rd && n == "Source") { Source(rd, a.Value, a); continue; }
                    var value = Value(a.Value, e, a);
                    if (value == Unset) continue;
                    if (obj is Setter st)
                    {
                        if (n == "Property") { st.Property = SetterProperty(e, a.Value, a); continue; }
                        if (n == "Value" && st.Property != null) { st.Value = Coerce(value, st.Property.ReturnType, a); continue; }
                    }
                    var dot = n.LastIndexOf('.');
                    var owner = dot < 0 ? obj.GetType()
                        : TypeOf(a.Name.NamespaceName is { Length: > 0 } ans ? ans : e.GetDefaultNamespace().NamespaceName, n[..dot], a);
                    Set(obj, owner, n[(dot + 1)..], value, a);
                }
                catch (Exception ex) when (ex is not XamlParseException) { throw Error(a, (ex.InnerException ?? ex).Message, ex); }
            }
            foreach (var node in e.Nodes())
            {
                if (node is XElement c)
                {
                    try
                    {
                        var dot = c.Name.LocalName.LastIndexOf('.');
                        if (dot > 0) PropertyElement(obj, c, TypeOf(c.Name.NamespaceName, c.Name.LocalName[..dot], c), c.Name.LocalName[(dot + 1)..]);
                        else Content(obj, c, Build(c));
                    }
                    catch (Exception ex) when (ex is not XamlParseException) { throw Error(c, (ex.InnerException ?? ex).Message, ex); }
                }
                else if (node is XText t && !string.IsNullOrWhiteSpace(t.Value))
                    Set(obj, obj.GetType(), ContentProperty(obj.GetType()) ?? throw Error(e, $"{obj.GetType().Name} takes no text"), t.Value.Trim(), e);
            }
        }
        finally { stack.RemoveAt(stack.Count - 1); }
    }

    void PropertyElement(object obj, XElement pe, Type owner, string prop)
    {
        if (obj is Setter st && prop == "Value")
        {
            st.Value = Coerce(Build(pe.Elements().Single()), st.Property?.ReturnType ?? typeof(object), pe);
            return;
        }
        foreach (var node in pe.Nodes())
            if (node is XElement c) AddOrSet(obj, owner, prop, Build(c), c);
            else if (node is XText t && !string.IsNullOrWhiteSpace(t.Value)) Set(obj, owner, prop, t.Value.Trim(), pe);
    }

    void Content(object obj, XElement c, object value)
    {
        if (obj is ResourceDictionary rd)
        {
            if (c.Attribute(XName.Get("Key", X)) is { } key) rd[key.Value] = value;
            else if (value is Style s) rd.Add(s);
            else if (value is ResourceDictionary m) rd.MergedDictionaries.Add(m);
            else throw Error(c, "Resource without x:Key");
            return;
        }
        var cp = ContentProperty(obj.GetType());
        if (cp != null) AddOrSet(obj, obj.GetType(), cp, value, c);
        else if (!Add(obj, value)) throw Error(c, $"{obj.GetType().Name} takes no content");
    }

    void AddOrSet(object obj, Type owner, string prop, object value, XObject at)
    {
        var pi = owner.IsInstanceOfType(obj) ? Prop(obj.GetType(), prop) : null;
        var bp = Bindable(owner, prop);
        var type = pi?.PropertyType ?? bp?.ReturnType;
        var writable = pi != null ? pi.SetMethod?.IsPublic == true : bp?.IsReadOnly == false;
        if (type != null && (!writable || !type.IsInstanceOfType(value)) && value is not BindingBase)
        {
            var cur = pi != null ? pi.GetValue(obj) : (obj as BindableObject)?.GetValue(bp);
            if (cur != null && Add(cur, value)) return;
        }
        Set(obj, owner, prop, value, at);
    }

    static bool Add(object list, object value)
    {
        foreach (var i in list.GetType().GetInterfaces())
            if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>) && i.GetGenericArguments()[0].IsInstanceOfType(value))
            {
                i.GetMethod("Add").Invoke(list, new[] { value });
                return true;
            }
        if (list is IList l && !l.IsReadOnly) { l.Add(value); return true; }
        return false;
    }

    void Set(object obj, Type owner, string prop, object value, XObject at)
    {
        if (value == Unset) return;
        var t = obj.GetType();
        var attached = !owner.IsAssignableFrom(t);
        if (!attached && t.GetEvent(prop) is { } ev)
        {
            var h = (string)value;
            var argc = ev.EventHandlerType.GetMethod("Invoke").GetParameters().Length;
            MethodInfo m = null;
            for (var rt = root.GetType(); rt != null && m == null; rt = rt.BaseType)
                m = rt.GetMethods(All).FirstOrDefault(x => x.Name == h && x.GetParameters().Length == argc);
            ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, m ?? throw Error(at, $"{root.GetType().Name} has no method {h} for {prop}")));
            return;
        }
        var pi = attached ? null : Prop(t, prop);
        var bp = Bindable(owner, prop);
        var type = pi?.PropertyType ?? bp?.ReturnType ?? throw Error(at, $"{t.Name} has no property {(attached ? owner.Name + "." : "")}{prop}");
        if (value is BindingBase b && (bp != null || !type.IsInstanceOfType(b)))
        {
            if (bp == null || obj is not BindableObject bo) throw Error(at, $"{t.Name}.{prop} is not bindable");
            bo.SetBinding(bp, b);
            return;
        }
        value = value is string s && pi?.GetCustomAttribute<TypeConverterAttribute>() is { } tc
            ? ((TypeConverter)Activator.CreateInstance(Type.GetType(tc.ConverterTypeName, true))).ConvertFromInvariantString(s)
            : Coerce(value, type, at);
        if (pi?.SetMethod != null) pi.SetValue(obj, value);
        else if (bp != null && obj is BindableObject bo) bo.SetValue(bp, value);
        else throw Error(at, $"{t.Name}.{prop} is read-only");
    }

    BindableProperty SetterProperty(XElement e, string name, XObject at)
    {
        // Setter property names resolve against the innermost Style being built, so a Setter in a
        // trigger or visual state outside any Style throws here, though MAUI accepts it.
        var style = stack.OfType<Style>().LastOrDefault() ?? throw Error(at, "Setter outside a Style");
        var dot = name.LastIndexOf('.');
        var owner = dot < 0 ? style.TargetType : TypeName(e, name[..dot], at);
        return Bindable(owner, name[(dot + 1)..]) ?? throw Error(at, $"{owner.Name} has no bindable property {name}");
    }

    object Template(XElement e)
    {
        var child = e.Elements().SingleOrDefault();
        if (child == null) return new DataTemplate();
        var saved = stack.ToList();
        return new DataTemplate(() =>
        {
            var r = new XamlReader(asm, file, saved.ToList(), root);
            var view = r.Build(child);
            r.Scope(view);
            return view;
        });
    }

    object OnPlatform(XElement e)
    {
        var ta = (string)e.Attribute(XName.Get("TypeArguments", X)) ?? throw Error(e, "OnPlatform without x:TypeArguments");
        var type = TypeName(e, ta, e);
        // Always takes the On whose Platform list includes Android, else the Default attribute,
        // where MAUI picks the platform it runs on; no value gives null, or the default for a
        // value type.
        var on = e.Elements().FirstOrDefault(o => o.Name.LocalName == "On" && ((string)o.Attribute("Platform") ?? "").Split(',').Any(p => p.Trim() == "Android"));
        object v = on == null ? Value((string)e.Attribute("Default"), e, e)
            : on.Attribute("Value") is { } va ? Value(va.Value, on, va)
            : on.Elements().FirstOrDefault() is { } ve ? Build(ve.Name.LocalName.EndsWith(".Value") ? ve.Elements().Single() : ve) : null;
        return v == null ? (type.IsValueType ? Activator.CreateInstance(type) : null) : Coerce(v, type, e);
    }

    void Source(ResourceDictionary rd, string src, XObject at)
    {
        var dir = Path.GetDirectoryName(file)?.Replace('\\', '/');
        var candidates = src.StartsWith("/") ? new[] { src.TrimStart('/') } : new[] { string.IsNullOrEmpty(dir) ? src : dir + "/" + src, src };
        var all = asm.GetManifestResourceNames();
        var name = candidates.Select(c => Path.GetFullPath("/" + c).Replace('\\', '/').TrimStart('/'))
            .FirstOrDefault(c => all.Contains(c)) ?? throw Error(at, $"No embedded resource {src}");
        var loaded = new ResourceDictionary();
        new XamlReader(asm, name, stack.ToList(), loaded).Load(loaded);
        rd.MergedDictionaries.Add(loaded);
    }

    // ---- resources
    static bool Lookup(ResourceDictionary rd, string key, out object v)
    {
        if (rd.TryGetValue(key, out v)) return true;
        foreach (var m in Enumerable.Reverse(rd.MergedDictionaries))
            if (Lookup(m, key, out v)) return true;
        return false;
    }

    bool Resource(string key, out object v)
    {
        for (var i = stack.Count - 1; i >= 0; i--)
            if ((stack[i] as ResourceDictionary ?? stack[i].GetType().GetProperty("Resources")?.GetValue(stack[i]) as ResourceDictionary) is { } rd && Lookup(rd, key, out v))
                return true;
        v = null;
        return Application.Current?.Resources is { } ar && Lookup(ar, key, out v);
    }

    // ---- markup extensions
    object Value(string raw, XElement e, XObject at)
    {
        if (raw == null || !raw.StartsWith("{")) return raw;
        if (raw.StartsWith("{}")) return raw[2..];
        if (!raw.EndsWith("}")) throw Error(at, $"Bad markup extension {raw}");
        var body = raw[1..^1].Trim();
        var sp = body.IndexOfAny(new[] { ' ', ',' });
        var name = sp < 0 ? body : body[..sp];
        var args = new List<(string, object)>();
        if (sp >= 0)
        {
            int depth = 0, start = sp + 1;
            var quote = false;
            for (var i = start; i <= body.Length; i++)
            {
                var c = i < body.Length ? body[i] : ',';
                if (c == '\'') quote = !quote;
                else if (!quote && c == '{') depth++;
                else if (!quote && c == '}') depth--;
                else if (!quote && depth == 0 && c == ',')
                {
                    var part = body[start..i].Trim();
                    start = i + 1;
                    if (part.Length == 0) continue;
                    var eq = part.IndexOf('=');
                    var br = part.IndexOf('{');
                    string k = eq > 0 && (br < 0 || eq < br) ? part[..eq].Trim() : null, v = k == null ? part : part[(eq + 1)..].Trim();
                    args.Add((k, v.StartsWith("'") && v.EndsWith("'") && v.Length > 1 ? v[1..^1] : Value(v, e, at)));
                }
            }
        }
        return Extension(name, args, e, at);
    }

    object Extension(string name, List<(string Key, object Value)> args, XElement e, XObject at)
    {
        object Arg(params string[] keys) => args.FirstOrDefault(a => keys.Contains(a.Key)).Value;
        string First() => (string)(Arg(null) ?? args.FirstOrDefault().Value);
        switch (name)
        {
            case "Binding":
                var b = new Binding();
                foreach (var (k, v) in args) Set(b, typeof(Binding), k ?? "Path", v, at);
                return b;
            case "StaticResource":
                return Resource(First(), out var sv) ? sv : throw Error(at, $"StaticResource not found for key {First()}");
            case "DynamicResource":
                // Looked up once while loading, so a later change to the resource never reaches
                // the property, and a missing key leaves the property unset; MAUI keeps the
                // property linked to the key instead.
                return Resource(First(), out var dv) ? dv : Unset;
            case "x:Null": return null;
            case "x:Type": return TypeName(e, First(), at);
            case "x:Reference":
                return names.TryGetValue(First(), out var r) ? r : throw Error(at, $"x:Reference {First()} not found");
            case "x:Static":
                var m = First();
                var dot = m.LastIndexOf('.');
                var st = TypeName(e, m[..dot], at);
                const BindingFlags sf = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                var mn = m[(dot + 1)..];
                return st.GetField(mn, sf) is { } f ? f.GetValue(null)
                    : st.GetProperty(mn, sf)?.GetValue(null) ?? throw Error(at, $"x:Static {m} not found");
            case "RelativeSource":
                var mode = Arg("Mode", null) as string;
                if (mode == "Self") return RelativeBindingSource.Self;
                var at2 = Arg("AncestorType") as Type;
                return new RelativeBindingSource(
                    mode != null ? Enum.Parse<RelativeBindingSourceMode>(mode) : typeof(Element).IsAssignableFrom(at2) ? RelativeBindingSourceMode.FindAncestor : RelativeBindingSourceMode.FindAncestorBindingContext,
                    at2, Arg("AncestorLevel") is string lv ? int.Parse(lv) : 1);
            // Always yields the Android argument, else Default, where MAUI uses the platform it
            // runs on.
            case "OnPlatform": return Arg("Android", "Default");
            // Only the extensions above are known; a custom markup extension class, which MAUI
            // would create and call, throws here.
            default: throw Error(at, $"Unknown markup extension {name}");
        }
    }

    // ---- conversion
    object Coerce(object value, Type type, XObject at)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (value is string s) return Convert(s, type, at);
        var u = Nullable.GetUnderlyingType(type) ?? type;
        if (u.IsInstanceOfType(value)) return value;
        var op = u.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
            .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == u && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
        if (op != null) return op.Invoke(null, new[] { value });
        if (value is Color c && u.IsAssignableFrom(typeof(SolidColorBrush))) return new SolidColorBrush(c);
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(u)) return System.Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
        throw Error(at, $"Cannot use a {value.GetType().Name} as {type.Name}");
    }

    object Convert(string s, Type type, XObject at)
    {
        var inv = CultureInfo.InvariantCulture;
        type = Nullable.GetUnderlyingType(type) ?? type;
        try
        {
            if (type == typeof(string) || type == typeof(object)) return s;
            if (type.IsEnum) return Enum.Parse(type, s.Replace('|', ','), true);
            if (type == typeof(bool)) return bool.Parse(s.Trim());
            if (type == typeof(double) && NamedSizes.TryGetValue(s.Trim(), out var size)) return size;
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(s.Trim(), type, inv);
            if (type == typeof(Color)) return Color.Parse(s.Trim());
            if (type == typeof(Type)) return TypeName(at as XElement ?? at.Parent, s.Trim(), at);
            if (type == typeof(Uri)) return new Uri(s.Trim(), UriKind.RelativeOrAbsolute);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(s, inv);
            if (typeof(ImageSource).IsAssignableFrom(type))
                return Uri.TryCreate(s.Trim(), UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? ImageSource.FromUri(uri) : ImageSource.FromFile(s.Trim());
            if (typeof(Brush).IsAssignableFrom(type)) return new SolidColorBrush(Color.Parse(s.Trim()));
            switch (type.Name)
            {
                case "Thickness" or "CornerRadius" or "Rect" or "RectF" or "Point" or "PointF" or "Size" or "SizeF":
                    return Activator.CreateInstance(type, s.Split(s.Contains(',') ? ',' : ' ', StringSplitOptions.RemoveEmptyEntries).Select(p => (object)double.Parse(p, inv)).ToArray());
                case "GridLength": return GridLengthOf(s);
                case "RowDefinitionCollection" or "ColumnDefinitionCollection":
                    var col = Activator.CreateInstance(type);
                    var item = type.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)).GetGenericArguments()[0];
                    foreach (var p in s.Split(','))
                    {
                        var d = Activator.CreateInstance(item);
                        (item.GetProperty("Height") ?? item.GetProperty("Width")).SetValue(d, GridLengthOf(p));
                        Add(col, d);
                    }
                    return col;
                case "IShape" or "Shape":
                    var parts = s.Trim().Split(' ', 2);
                    var shape = Activator.CreateInstance(TypeOf(Maui, parts[0], at));
                    if (parts.Length > 1) shape.GetType().GetProperty("CornerRadius").SetValue(shape, Convert(parts[1], typeof(CornerRadius), at));
                    return shape;
            }
            const BindingFlags sf = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase;
            if (type.GetField(s.Trim(), sf) is { } f && type.IsAssignableFrom(f.FieldType)) return f.GetValue(null);
            if (type.GetProperty(s.Trim(), sf) is { } sp && type.IsAssignableFrom(sp.PropertyType)) return sp.GetValue(null);
            if (type.GetCustomAttribute<TypeConverterAttribute>() is { } tc)
                return ((TypeConverter)Activator.CreateInstance(Type.GetType(tc.ConverterTypeName, true))).ConvertFromInvariantString(s);
            if (type.GetMethod("op_Implicit", new[] { typeof(string) }) is { } op && op.ReturnType == type) return op.Invoke(null, new object[] { s });
            if (type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, new[] { typeof(string) }) is { } parse) return parse.Invoke(null, new object[] { s });
        }
        catch (Exception e) when (e is not XamlParseException) { throw Error(at, $"Cannot convert \"{s}\" to {type.Name}: {(e.InnerException ?? e).Message}", e); }
        throw Error(at, $"Cannot convert \"{s}\" to {type.Name}");
    }

    static GridLength GridLengthOf(string s)
    {
        s = s.Trim();
        if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
        if (s.EndsWith("*")) return new GridLength(s.Length == 1 ? 1 : double.Parse(s[..^1], CultureInfo.InvariantCulture), GridUnitType.Star);
        return new GridLength(double.Parse(s, CultureInfo.InvariantCulture));
    }
}
