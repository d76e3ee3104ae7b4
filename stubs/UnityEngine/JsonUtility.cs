// Stand-in for the Unity engine (not Unity's code): JsonUtility, handing the work on to System.Text.Json.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Writes the public fields as Unity does: a null string as "", and a null element or field
        /// of a serializable class as an instance with default values.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            return Node(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }

        static JsonNode Node(object value, Type type)
        {
            if (type == typeof(string))
            {
                return JsonValue.Create((string)value ?? "");
            }
            if (type.IsPrimitive)
            {
                return JsonSerializer.SerializeToNode(value, type);
            }
            if (type.IsArray)
            {
                JsonArray array = new JsonArray();
                foreach (object element in (Array)value ?? Array.Empty<object>())
                {
                    array.Add(Node(element, type.GetElementType()));
                }
                return array;
            }
            value ??= Activator.CreateInstance(type);
            JsonObject node = new JsonObject();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                node[field.Name] = Node(field.GetValue(value), field.FieldType);
            }
            return node;
        }
    }
}
