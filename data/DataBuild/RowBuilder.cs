/*
 * Turns JSON into row values by reflection. Build checks that the token is an object and gets a
 * fresh instance from New. Fill then walks the JSON properties and hands each field's current
 * value to Convert. Convert recurses through strings, primitives, arrays and nested structs, and
 * reuses the existing value, so constructor defaults survive wherever the JSON is silent. New runs
 * Normalize on each fresh instance, so later writers see empty strings and built elements instead
 * of nulls. Errors surface as DataException with a dotted path such as "where.field[2]".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace DataBuild
{
    /// <summary>
    /// Turns a JSON object into one of the game's row structs. Each row (and each nested struct) starts
    /// from its own (bool) constructor, so fixed arrays have the length the game's reader expects; the
    /// JSON fills fields by name. A fixed array may be shorter in the JSON (the rest keeps the
    /// constructor's values) but never longer. An array that the constructor leaves empty is a
    /// variable array and takes the JSON's length. Unknown field names are errors.
    /// </summary>
    public static class RowBuilder
    {
        public static T Build<T>(JToken token, string where)
        {
            // For a struct T the cast unboxes the object that Fill wrote into, so the returned
            // copy carries every field the JSON set.
            return (T)Build(typeof(T), token, where);
        }

        public static object Build(Type type, JToken token, string where)
        {
            if (token.Type != JTokenType.Object)
                throw new DataException(where + ": a row must be a JSON object");
            object row = New(type);
            // row is a boxed struct, so FieldInfo.SetValue inside Fill writes into this same box;
            // filling an unboxed copy would lose the values.
            Fill(ref row, (JObject)token, where);
            return row;
        }

        /// <summary>A new instance made by the type's (bool) constructor when it has one.</summary>
        public static object New(Type type)
        {
            // string has no parameterless constructor, so it is special-cased with the empty
            // string as its non-null default.
            if (type == typeof(string))
                return string.Empty;
            ConstructorInfo ctor = type.GetConstructor(new Type[] { typeof(bool) });
            object obj = ctor != null ? ctor.Invoke(new object[] { true }) : Activator.CreateInstance(type);
            Normalize(ref obj);
            return obj;
        }

        private static void Fill(ref object obj, JObject json, string where)
        {
            Type type = obj.GetType();
            foreach (JProperty prop in json.Properties())
            {
                // Only public instance fields match, by exact name; properties, private fields and
                // names in another case count as unknown.
                FieldInfo field = type.GetField(prop.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                    throw new DataException(where + ": " + type.Name + " has no field '" + prop.Name + "'");
                // Passing the current value lets Convert keep constructor-sized arrays and nested
                // defaults instead of replacing them.
                object current = field.GetValue(obj);
                object value = Convert(field.FieldType, prop.Value, current, where + "." + prop.Name);
                field.SetValue(obj, value);
            }
        }

        private static object Convert(Type type, JToken token, object current, string where)
        {
            try
            {
                if (type == typeof(string))
                {
                    // A JSON null becomes the empty string, so string fields never end up null.
                    if (token.Type == JTokenType.Null)
                        return string.Empty;
                    if (token.Type != JTokenType.String)
                        throw new DataException(where + ": expected a string");
                    return (string)token;
                }
                if (type.IsPrimitive)
                {
                    if (token.Type != JTokenType.Integer && token.Type != JTokenType.Float && token.Type != JTokenType.Boolean)
                        throw new DataException(where + ": expected a number");
                    // An exception from ToObject is rewrapped by the catch below with this field's
                    // path.
                    return token.ToObject(type);
                }
                if (type.IsArray)
                {
                    if (token.Type != JTokenType.Array)
                        throw new DataException(where + ": expected an array");
                    JArray arr = (JArray)token;
                    Type elem = type.GetElementType();
                    Array existing = current as Array;
                    Array result;
                    // Example: the constructor gives a length-5 array. JSON with 3 elements fills
                    // slots 0 to 2, and slots 3 and 4 keep their values. JSON with 6 elements
                    // fails with "6 elements, the row holds 5".
                    if (existing != null && existing.Length > 0)
                    {
                        if (arr.Count > existing.Length)
                            throw new DataException(where + ": " + arr.Count + " elements, the row holds " + existing.Length);
                        // This is the field's own array object, so its elements are overwritten in
                        // place.
                        result = existing;
                    }
                    else
                    {
                        result = Array.CreateInstance(elem, arr.Count);
                        // Each slot starts from New, so struct elements carry their constructor's
                        // arrays before their JSON is applied.
                        for (int i = 0; i < arr.Count; i++)
                            result.SetValue(New(elem), i);
                    }
                    for (int i = 0; i < arr.Count; i++)
                        result.SetValue(Convert(elem, arr[i], result.GetValue(i), where + "[" + i + "]"), i);
                    return result;
                }
                if (type.IsValueType)
                {
                    if (token.Type != JTokenType.Object)
                        throw new DataException(where + ": expected an object");
                    // current is a boxed copy from field.GetValue; the filled box is returned so
                    // the caller's SetValue stores it.
                    object obj = current ?? New(type);
                    Fill(ref obj, (JObject)token, where);
                    return obj;
                }
            }
            catch (DataException)
            {
                // Lets the innermost path through unchanged instead of wrapping it again.
                throw;
            }
            catch (Exception e)
            {
                throw new DataException(where + ": " + e.Message);
            }
            // Reached for types no branch above handles, such as class-typed fields other than
            // string.
            throw new DataException(where + ": unsupported field type " + type.Name);
        }

        /// <summary>
        /// Replaces nulls left by a constructor (strings, and struct elements of arrays that the
        /// constructor allocates without building each element) so the writer never meets a null.
        /// </summary>
        private static void Normalize(ref object obj)
        {
            Type type = obj.GetType();
            if (type.IsPrimitive || type == typeof(string))
                return;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type ft = field.FieldType;
                object value = field.GetValue(obj);
                if (ft == typeof(string))
                {
                    if (value == null)
                        field.SetValue(obj, string.Empty);
                }
                else if (ft.IsArray)
                {
                    Array arr = value as Array;
                    if (arr == null)
                        continue;
                    Type elem = ft.GetElementType();
                    if (elem.IsPrimitive)
                        continue;
                    for (int i = 0; i < arr.Length; i++)
                    {
                        object e = arr.GetValue(i);
                        // Example: in a string[] a null slot becomes "". A struct element with a
                        // null array is rebuilt by its own constructor, and other elements are
                        // normalized recursively.
                        if (e == null || NeedsCtor(e))
                            e = New(elem);
                        else
                            Normalize(ref e);
                        // e is a boxed copy of a struct element, so the repaired value must be
                        // stored back into the array.
                        arr.SetValue(e, i);
                    }
                }
                else if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum)
                {
                    object v = value;
                    if (NeedsCtor(v))
                        v = New(ft);
                    else
                        Normalize(ref v);
                    // Stored back for the same reason: v is a copy of the field's struct.
                    field.SetValue(obj, v);
                }
            }
        }

        /// <summary>True for a default struct whose reference fields are still null.</summary>
        private static bool NeedsCtor(object obj)
        {
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // A struct holding only primitives never returns true, so Normalize recurses into
                // it instead of rebuilding it.
                if (!field.FieldType.IsValueType && field.GetValue(obj) == null)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Convert tells these errors, which already carry a path, apart from other exceptions, which
    /// it wraps.
    /// </summary>
    public class DataException : Exception
    {
        public DataException(string message) : base(message)
        {
        }
    }
}
