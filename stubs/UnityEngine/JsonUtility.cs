// Stand-in for Unity's UnityEngine.JsonUtility (FromJsonOverwrite with Unity's serialization rules).
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        // Members absent from the JSON keep their values; UnityEngine.Object fields are left alone;
        // an array of another length is replaced by one of the JSON's length, existing elements overwritten in place.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            Overwrite(doc.RootElement, objectToOverwrite, 0);
        }

        static void Overwrite(JsonElement e, object target, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Serialization.Fields(target.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || !e.TryGetProperty(f.Name, out JsonElement v)) continue;
                f.SetValue(target, Read(v, f.FieldType, f.GetValue(target), depth + 1));
            }
        }

        static object Read(JsonElement e, Type type, object existing, int depth)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
            if (type.IsEnum) return Enum.ToObject(type, e.ValueKind == JsonValueKind.Number ? e.GetInt64() : 0);
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
            if (type.IsPrimitive)
                return e.ValueKind == JsonValueKind.Number ? Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture) : existing;
            if (typeof(Object).IsAssignableFrom(type)) return existing;
            Type elem = Serialization.ElementType(type);
            if (elem != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return existing;
                var old = existing as IList;
                int n = e.GetArrayLength(), i = 0;
                IList result = type.IsArray
                    ? (old != null && old.Count == n ? old : Array.CreateInstance(elem, n))
                    : (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray())
                {
                    object prev = old != null && i < old.Count ? old[i] : Serialization.Default(elem);
                    object value = Read(item, elem, prev, depth);
                    if (type.IsArray) result[i] = value; else result.Add(value);
                    i++;
                }
                return result;
            }
            if (e.ValueKind != JsonValueKind.Object || depth > Serialization.MaxDepth) return existing;
            object target = existing ?? Activator.CreateInstance(type, true);
            Overwrite(e, target, depth);
            return target;
        }
    }
}
