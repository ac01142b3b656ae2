// Stand-in for Unity's JsonUtility: reflection over the fields Unity serializes (public or
// [SerializeField], not [NonSerialized]/readonly/static) of [Serializable] classes and structs,
// lists, arrays, enums (written as numbers, read as numbers or names), Unity value types;
// [FormerlySerializedAs] names are read too. Includes the small JSON reader/writer it uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder(); EngineJson.Write(sb, ToTree(obj, 0), prettyPrint, 0); return sb.ToString();
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = New(type); FromJsonOverwrite(json, obj); return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (EngineJson.Parse(json) is Dictionary<string, object> d) Fill(objectToOverwrite, d);
            else throw new ArgumentException("JSON must represent an object type.");
        }

        static object New(Type t) { try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); } }

        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        internal static List<FieldInfo> Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var l)) return l;
            l = new List<FieldInfo>(); var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !(t.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(t)) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType)) l.Add(f);
            return s_Fields[type] = l;
        }
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged arrays and lists of lists pass this check here, so they are written and read.
            // Unity's serializer does not serialize nested arrays or lists and skips such fields.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsSerializable || t.Namespace == "UnityEngine";
        }

        static object ToTree(object v, int depth)
        {
            if (depth > 0 && v is Object o) return new Dictionary<string, object> { ["instanceID"] = (double)(o ? o.GetInstanceID() : 0) };
            var d = new Dictionary<string, object>();
            if (depth > 10) return d;
            foreach (var f in Fields(v.GetType())) d[f.Name] = Value(f.GetValue(v), f.FieldType, depth);
            return d;
        }
        static object Value(object v, Type t, int depth)
        {
            if (t == typeof(string)) return v ?? "";
            if (t.IsEnum) return Convert.ToDouble(v, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return v;
            if (t == typeof(float)) return new EngineJson.Num(FloatText((float)v));
            if (t == typeof(double)) return new EngineJson.Num(((double)v).ToString("R", CultureInfo.InvariantCulture));
            if (t.IsPrimitive) return new EngineJson.Num(Convert.ToString(v, CultureInfo.InvariantCulture));
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; var l = new List<object>();
                if (v != null) foreach (var e in (IList)v) l.Add(Value(e, et, depth + 1));
                return l;
            }
            if (v == null && !typeof(Object).IsAssignableFrom(t)) v = New(t);
            return v == null ? new Dictionary<string, object> { ["instanceID"] = 0d } : ToTree(v, depth + 1);
        }
        static string FloatText(float f) { var s = f.ToString("R", CultureInfo.InvariantCulture); return s.Contains(".") || s.Contains("E") || s.Contains("N") || s.Contains("I") ? s : s + ".0"; }

        static void Fill(object target, Dictionary<string, object> d)
        {
            foreach (var f in Fields(target.GetType()))
            {
                object raw; bool found = d.TryGetValue(f.Name, out raw);
                if (!found) foreach (Serialization.FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(Serialization.FormerlySerializedAsAttribute), false))
                        if (d.TryGetValue(a.oldName, out raw)) { found = true; break; }
                if (!found || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (Read(raw, f.FieldType, out var v)) f.SetValue(target, v);
            }
        }
        static bool Read(object raw, Type t, out object v)
        {
            v = null;
            try
            {
                if (t == typeof(string)) { v = raw is string s ? s : raw is EngineJson.Num n ? n.Text : null; return raw != null && !(raw is IDictionary) && !(raw is IList); }
                if (t.IsEnum)
                {
                    if (raw is string es) { v = Enum.Parse(t, es, true); return true; }
                    if (raw is EngineJson.Num en) { v = Enum.ToObject(t, long.Parse(en.Text, NumberStyles.Float, CultureInfo.InvariantCulture)); return true; }
                    return false;
                }
                if (t == typeof(bool)) { if (raw is bool b) { v = b; return true; } if (raw is EngineJson.Num bn) { v = bn.Text != "0"; return true; } return false; }
                if (t.IsPrimitive)
                {
                    string txt = raw is EngineJson.Num pn ? pn.Text : raw as string; if (txt == null) return false;
                    v = t == typeof(float) || t == typeof(double) ? Convert.ChangeType(double.Parse(txt, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(decimal.Parse(txt, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                    return true;
                }
                if (t.IsArray || typeof(IList).IsAssignableFrom(t))
                {
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var src = raw as List<object> ?? new List<object>(); var items = new List<object>();
                    foreach (var e in src) items.Add(Read(e, et, out var ev) ? ev : (et.IsValueType ? Activator.CreateInstance(et) : null));
                    if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); v = a; }
                    else { var l = (IList)Activator.CreateInstance(t); foreach (var i in items) l.Add(i); v = l; }
                    return true;
                }
                if (raw is Dictionary<string, object> d) { v = New(t); Fill(v, d); return true; }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException) { Debug.LogWarning("JsonUtility: " + e.Message); }
            return false;
        }
    }

    internal static class EngineJson
    {
        public sealed class Num { public readonly string Text; public Num(string t) { Text = t; } public override string ToString() => Text; }

        public static object Parse(string s) { int i = 0; var v = Value(s, ref i); Ws(s, ref i); if (i < s.Length) throw new ArgumentException("JSON parse error: trailing text at " + i); return v; }
        static void Ws(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
        static object Value(string s, ref int i)
        {
            Ws(s, ref i); if (i >= s.Length) throw new ArgumentException("JSON parse error: unexpected end");
            char c = s[i];
            if (c == '{')
            {
                var d = new Dictionary<string, object>(); i++; Ws(s, ref i);
                if (s[i] == '}') { i++; return d; }
                while (true)
                {
                    Ws(s, ref i); var k = Str(s, ref i); Ws(s, ref i); Expect(s, ref i, ':'); d[k] = Value(s, ref i); Ws(s, ref i);
                    if (s[i] == ',') { i++; continue; } Expect(s, ref i, '}'); return d;
                }
            }
            if (c == '[')
            {
                var l = new List<object>(); i++; Ws(s, ref i);
                if (s[i] == ']') { i++; return l; }
                while (true) { l.Add(Value(s, ref i)); Ws(s, ref i); if (s[i] == ',') { i++; continue; } Expect(s, ref i, ']'); return l; }
            }
            if (c == '"') return Str(s, ref i);
            if (s.Length - i >= 4 && string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
            if (s.Length - i >= 5 && string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
            if (s.Length - i >= 4 && string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
            int st = i; while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            if (st == i) throw new ArgumentException("JSON parse error at " + i);
            return new Num(s.Substring(st, i - st));
        }
        static void Expect(string s, ref int i, char c) { if (i >= s.Length || s[i] != c) throw new ArgumentException("JSON parse error: expected '" + c + "' at " + i); i++; }
        static string Str(string s, ref int i)
        {
            Expect(s, ref i, '"'); var sb = new StringBuilder();
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c != '\\') { sb.Append(c); continue; }
                c = s[i++];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break; case 't': sb.Append('\t'); break; case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break; case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                    default: sb.Append(c); break;
                }
            }
            i++; return sb.ToString();
        }

        public static void Write(StringBuilder sb, object v, bool pretty, int indent)
        {
            switch (v)
            {
                case null: sb.Append("null"); break;
                case string s: Quote(sb, s); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case Num n: sb.Append(n.Text); break;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
                case Dictionary<string, object> o:
                    {
                        sb.Append('{'); bool first = true;
                        foreach (var kv in o)
                        {
                            if (!first) sb.Append(','); first = false; NewLine(sb, pretty, indent + 1);
                            Quote(sb, kv.Key); sb.Append(pretty ? ": " : ":"); Write(sb, kv.Value, pretty, indent + 1);
                        }
                        if (!first) NewLine(sb, pretty, indent); sb.Append('}'); break;
                    }
                case IList l:
                    {
                        sb.Append('['); bool first = true;
                        foreach (var e in l) { if (!first) sb.Append(','); first = false; NewLine(sb, pretty, indent + 1); Write(sb, e, pretty, indent + 1); }
                        if (!first) NewLine(sb, pretty, indent); sb.Append(']'); break;
                    }
                default: Quote(sb, Convert.ToString(v, CultureInfo.InvariantCulture)); break;
            }
        }
        static void NewLine(StringBuilder sb, bool pretty, int indent) { if (pretty) sb.Append('\n').Append(' ', indent * 4); }
        static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append("\\n"); else if (c == '\r') sb.Append("\\r"); else if (c == '\t') sb.Append("\\t");
                else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
            }
            sb.Append('"');
        }
    }
}
