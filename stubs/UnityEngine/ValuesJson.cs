// Stand-in for the Unity engine: JsonUtility over System.Text.Json. Public and [SerializeField]
// instance fields of plain types, enums, arrays, List<T> and [Serializable] classes / structs, nested
// up to 10 levels. Fields that hold UnityEngine.Object references are skipped (left as they are);
// dictionaries, properties and polymorphism are left out, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null)
            {
                return "";
            }
            JsonObject root = WriteObject(obj, 0);
            return root.ToJsonString(new JsonSerializerOptions
            {
                WriteIndented = prettyPrint,
                IndentSize = 4,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            });
        }

        public static T FromJson<T>(string json)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + "'.");
            }
            object obj = New(typeof(T));
            if (!string.IsNullOrEmpty(json))
            {
                obj = ReadObject(Parse(json), obj, 0);
            }
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (objectToOverwrite.GetType().IsValueType)
            {
                throw new ArgumentException("FromJsonOverwrite needs an object of a reference type.");
            }
            if (!string.IsNullOrEmpty(json))
            {
                ReadObject(Parse(json), objectToOverwrite, 0);
            }
        }

        static JsonObject Parse(string json)
        {
            // Text that is not valid JSON makes JsonNode.Parse throw System.Text.Json's
            // JsonException here, where Unity throws an ArgumentException reporting a JSON parse
            // error. The ArgumentException here is raised only when the JSON is valid but its root
            // is not an object.
            return JsonNode.Parse(json) as JsonObject ?? throw new ArgumentException("JSON parse error: the root is not an object.");
        }

        // Made as Unity's serializer makes them: without a constructor when there is no parameterless
        // one, and with empty strings, arrays and lists where the JSON gives nothing.
        static object New(Type type)
        {
            object obj = Serialization.New(type);
            Serialization.ApplyDefaults(obj);
            return obj;
        }

        // The serialised fields: base classes first, stopping at the engine's own classes.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == typeof(JsonUtility).Assembly && typeof(UnityEngine.Object).IsAssignableFrom(t))
                {
                    break;
                }
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                        && !f.IsDefined(typeof(NonSerializedAttribute), false);
                    if (serialized && Supported(f.FieldType, true))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);

        static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                return t.GetElementType();
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsComposite(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition
                && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && ElementType(t) == null;
        }

        static bool Supported(Type t, bool allowList)
        {
            if (IsPlain(t) && t != typeof(IntPtr) && t != typeof(UIntPtr))
            {
                return true;
            }
            Type e = ElementType(t);
            return e != null ? allowList && Supported(e, false) : IsComposite(t);
        }

        static JsonObject WriteObject(object obj, int depth)
        {
            JsonObject o = new JsonObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                JsonNode n = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
                if (n != null || f.FieldType == typeof(string))
                {
                    o[f.Name] = n;
                }
            }
            return o;
        }

        static JsonNode WriteValue(object v, Type t, int depth)
        {
            if (t == typeof(string))
            {
                return JsonValue.Create((string)v ?? "");
            }
            if (t.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(v));
            }
            if (t == typeof(bool))
            {
                return JsonValue.Create((bool)v);
            }
            if (t == typeof(float))
            {
                return JsonValue.Create((float)v);
            }
            if (t == typeof(double))
            {
                return JsonValue.Create((double)v);
            }
            if (t.IsPrimitive)
            {
                return t == typeof(ulong) ? JsonValue.Create((ulong)v) : JsonValue.Create(Convert.ToInt64(v));
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            Type e = ElementType(t);
            if (e != null)
            {
                JsonArray a = new JsonArray();
                foreach (object item in (IEnumerable)v ?? Array.Empty<object>())
                {
                    a.Add(WriteValue(item, e, depth));
                }
                return a;
            }
            return WriteObject(v ?? New(t), depth);
        }

        static object ReadObject(JsonObject o, object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (o.TryGetPropertyValue(f.Name, out JsonNode n) && TryRead(n, f.FieldType, f.GetValue(obj), depth + 1, out object v))
                {
                    f.SetValue(obj, v);
                }
            }
            return obj;
        }

        // A value of the wrong kind is ignored, and the field keeps what it had.
        static bool TryRead(JsonNode n, Type t, object current, int depth, out object value)
        {
            value = null;
            if (n == null)
            {
                return false;
            }
            JsonValueKind kind = n.GetValueKind();
            try
            {
                if (t == typeof(string))
                {
                    value = kind == JsonValueKind.String ? n.GetValue<string>() : null;
                }
                else if (t == typeof(bool))
                {
                    value = kind == JsonValueKind.True || kind == JsonValueKind.False ? n.GetValue<bool>() : null;
                }
                else if (IsPlain(t))
                {
                    if (kind == JsonValueKind.Number)
                    {
                        JsonElement el = n.GetValue<JsonElement>();
                        object number = el.TryGetInt64(out long l) ? l : el.GetDouble();
                        value = t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(number)) : Convert.ChangeType(number, t);
                    }
                }
                else if (depth > MaxDepth)
                {
                    return false;
                }
                else if (ElementType(t) is Type e)
                {
                    if (n is JsonArray a)
                    {
                        IList list = t.IsArray ? Array.CreateInstance(e, a.Count) : (IList)Activator.CreateInstance(t);
                        for (int i = 0; i < a.Count; i++)
                        {
                            TryRead(a[i], e, null, depth, out object item);
                            item ??= e.IsValueType ? Activator.CreateInstance(e) : IsPlain(e) ? "" : New(e);
                            if (t.IsArray)
                            {
                                list[i] = item;
                            }
                            else
                            {
                                list.Add(item);
                            }
                        }
                        value = list;
                    }
                }
                else if (n is JsonObject o)
                {
                    value = ReadObject(o, current ?? New(t), depth);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is InvalidOperationException)
            {
                value = null;
            }
            return value != null;
        }
    }
}
