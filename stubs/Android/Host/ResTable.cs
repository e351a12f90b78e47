// Stands in for the resource table that aapt packs into an app: names and ids read from the app's generated
// Resource class (nested Layout, Id, Drawable, ... with const int fields). Not an Android API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Host
{
    public static class ResTable
    {
        static Dictionary<string, Dictionary<string, int>> _ByKind;
        static Dictionary<int, string> _Names;

        static void Load()
        {
            if (_ByKind != null) return;
            var byKind = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
            var names = new Dictionary<int, string>();
            var resource = HostState.AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
            foreach (var kind in resource?.GetNestedTypes() ?? new Type[0])
            {
                var map = byKind[kind.Name] = new Dictionary<string, int>();
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)f.GetValue(null);
                    map[f.Name] = id;
                    names.TryAdd(id, f.Name);
                }
            }
            _Names = names;
            _ByKind = byKind;
        }

        /// <summary>The id of a resource by kind ("layout", "id", "drawable", "menu" ...) and name; null when absent.</summary>
        public static int? Find(string kind, string name)
        {
            Load();
            if (name == null || !_ByKind.TryGetValue(kind, out var map)) return null;
            if (map.TryGetValue(name, out var id) || map.TryGetValue(name.Replace('.', '_'), out id)) return id;
            var other = map.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            return other == null ? null : map[other];
        }

        /// <summary>The name of a resource id (an id name, a layout name ...), or null.</summary>
        public static string Name(int id)
        {
            Load();
            return _Names.TryGetValue(id, out var name) ? name : null;
        }

        /// <summary>A reference such as "@+id/x" or "@menu/y" resolved to its id.</summary>
        public static int? FromReference(string reference)
        {
            if (reference == null || !reference.StartsWith("@")) return null;
            var parts = reference.TrimStart('@', '+').Split('/', 2);
            return parts.Length == 2 ? Find(parts[0], parts[1]) : null;
        }

        public static void Reset() { _ByKind = null; _Names = null; }
    }
}
