/*
 * Turns one object into text: a header line with its active state, a transform line, then a line
 * for each component on the object itself followed by name: value lines for its serialized fields
 * and, for UnityEngine and TMPro types, their public properties. Show gathers those members,
 * Fields walks the type chain for the fields, and Format renders each value. Format recurses into
 * collections and opens the game's own plain objects one level deep. A getter that throws drops
 * only its own line.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace SOLNETIA.Player
{
    /// <summary>Prints one object as Unity's inspector shows it: active state, transform, each component and its fields.</summary>
    public static class Inspector
    {
        public static string Show(GameObject go)
        {
            var sb = new StringBuilder();
            Transform t = go.transform;
            // The "parent inactive" note appears only when the object is itself active but an
            // ancestor is not, so activeSelf true with activeInHierarchy false.
            sb.AppendLine($"{go.name} ({(go.activeSelf ? "active" : "inactive")}{(go.activeSelf && !go.activeInHierarchy ? ", parent inactive" : "")})");
            sb.AppendLine($"  Transform: position {t.position} rotation {t.eulerAngles} scale {t.localScale}" +
                          (t is RectTransform r ? $" anchored {r.anchoredPosition} size {r.sizeDelta}" : "") +
                          (t.parent != null ? $" parent {t.parent.name}" : ""));
            // Children are searched with inactive ones included and then filtered back to this
            // object, so an inactive object still lists its own components and no child's; the
            // Transform is left out because the line above already shows it.
            foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go && !(c is Transform)))
            {
                sb.AppendLine($"  {c.GetType().Name}{(c is Behaviour b ? (b.enabled ? " (enabled)" : " (disabled)") : "")}");
                Type type = c.GetType();
                // Game scripts list fields only. Engine and TMPro types also list properties,
                // dropping indexers and anything declared on Component or UnityEngine.Object.
                var members = type.Namespace != null && (type.Namespace.StartsWith("UnityEngine") || type.Namespace == "TMPro")
                    ? type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.DeclaringType == type || p.DeclaringType.BaseType != typeof(Component))
                        .Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object) && p.GetIndexParameters().Length == 0)
                        .Select(p => (p.Name, (Func<object>)(() => p.GetValue(c))))
                    : Enumerable.Empty<(string, Func<object>)>();
                var fields = Fields(type).Select(f => (f.Name, (Func<object>)(() => f.GetValue(c))));
                foreach (var (name, get) in fields.Concat(members))
                {
                    // "enabled" already shows on the component line and "name" in the header;
                    // these names are not repeated per component.
                    if (name == "enabled" || name == "gameObject" || name == "transform" || name == "name" || name == "tag") continue;
                    object v;
                    // A getter that throws leaves its line out instead of ending the whole
                    // listing.
                    try { v = get(); } catch { continue; }
                    sb.AppendLine($"    {name}: {Format(v)}");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each level of the type chain is read with DeclaredOnly, so every field appears once,
        /// until MonoBehaviour, Component or Object is reached. Only public or [SerializeField]
        /// fields are kept, and names holding '&lt;' (auto-property storage) are skipped.
        /// </summary>
        static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(UnityEngine.Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.Name.Contains('<') && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        /// <summary>A value as the inspector draws it; the game's own plain classes open one level, field by field.</summary>
        public static string Format(object v) => Format(v, 0);

        /// <summary>
        /// Case order matters: string comes before IEnumerable, or text would print as characters.
        /// Sprite comes before UnityEngine.Object, and IDictionary before IEnumerable. Unity
        /// objects are tested for truth, so a destroyed one prints "Missing". Lists stop at 12
        /// items. Floats keep up to three decimals, so 1/3 prints "0.333". Only at depth 0 is a
        /// game object opened; objects nested in it fall back to ToString.
        /// </summary>
        static string Format(object v, int depth) => v switch
        {
            null => "None",
            string s => "\"" + s.Replace("\n", "\\n") + "\"",
            Sprite sp => sp ? $"{sp.name} (Sprite {sp.rect.width}x{sp.rect.height})" : "Missing",
            UnityEngine.Object o => o ? $"{o.name} ({o.GetType().Name})" : "Missing",
            IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => $"{k}: {Format(d[k], depth + 1)}")) + "}",
            IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Take(12).Select(x => Format(x, depth + 1))) + "]",
            float f => f.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture),
            _ when depth == 0 && v.GetType().Assembly == typeof(FMCController).Assembly && !v.GetType().IsEnum =>
                v.GetType().Name + " {" + string.Join(", ", v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.Name.Contains('<')).Select(f => $"{f.Name}: {Format(f.GetValue(v), 1)}")) + "}",
            _ => v.ToString(),
        };
    }
}
