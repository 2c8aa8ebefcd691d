using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DataBuild
{
    /// <summary>
    /// Writes values and rows with the game's own GDataWriter (SaveValue / SaveStruct), so the data
    /// build and the game's reader share one format. The methods are found by reflection so either
    /// overloads or generic methods serve.
    /// </summary>
    public static class TableWriter
    {
        private static readonly MethodInfo[] sSaveValue = Find("SaveValue");
        private static readonly MethodInfo[] sSaveStruct = Find("SaveStruct");

        private static MethodInfo[] Find(string name)
        {
            return typeof(GDataWriter).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.Name == name && m.GetParameters().Length == 2
                         && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(BinaryWriter)))
                .ToArray();
        }

        public static void Value(BinaryWriter bw, object value)
        {
            Call(sSaveValue, "SaveValue", bw, value);
        }

        public static void Struct(BinaryWriter bw, object row)
        {
            Call(sSaveStruct, "SaveStruct", bw, row);
        }

        /// <summary>
        /// Writes a row. A row whose arrays are all fixed goes to GDataWriter.SaveStruct whole. A row
        /// with a variable array (one the (bool) constructor leaves empty, filled by an Init*Ay
        /// method when read) is written field by field, each variable array as a u16 count and its
        /// elements at the field's place, as the GData loaders read them and as
        /// Scene_AvgEditor.SaveAvgData writes the Avg rows.
        /// </summary>
        public static void Row(BinaryWriter bw, object row)
        {
            Type type = row.GetType();
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            HashSet<string> variable = VariableArrays(type);
            if (variable.Count == 0)
            {
                Struct(bw, row);
                return;
            }
            foreach (FieldInfo f in fields)
            {
                object value = f.GetValue(row);
                if (variable.Contains(f.Name))
                {
                    Array arr = (Array)value;
                    if (arr.Length > ushort.MaxValue)
                        throw new DataException(type.Name + "." + f.Name + ": more than 65535 elements");
                    Value(bw, (ushort)arr.Length);
                    foreach (object e in arr)
                        Element(bw, e);
                }
                else if (f.FieldType.IsArray)
                {
                    foreach (object e in (Array)value)
                        Element(bw, e);
                }
                else
                {
                    Element(bw, value);
                }
            }
        }

        private static void Element(BinaryWriter bw, object value)
        {
            Type t = value.GetType();
            if (t.IsPrimitive || t == typeof(string))
                Value(bw, value);
            else
                Row(bw, value);
        }

        private static readonly Dictionary<Type, HashSet<string>> sVariable = new Dictionary<Type, HashSet<string>>();

        /// <summary>The array fields that the type's (bool) constructor leaves empty.</summary>
        public static HashSet<string> VariableArrays(Type type)
        {
            HashSet<string> set;
            if (sVariable.TryGetValue(type, out set))
                return set;
            set = new HashSet<string>();
            object fresh = RowBuilder.New(type);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType.IsArray && f.GetValue(fresh) is Array a && a.Length == 0)
                    set.Add(f.Name);
            }
            sVariable[type] = set;
            return set;
        }

        private static void Call(MethodInfo[] methods, string name, BinaryWriter bw, object value)
        {
            Type t = value.GetType();
            MethodInfo m = methods.FirstOrDefault(x => !x.IsGenericMethodDefinition && x.GetParameters()[1].ParameterType == t)
                ?? methods.Where(x => x.IsGenericMethodDefinition).Select(x => x.MakeGenericMethod(t)).FirstOrDefault()
                ?? methods.FirstOrDefault(x => !x.IsGenericMethodDefinition && x.GetParameters()[1].ParameterType.IsAssignableFrom(t));
            if (m == null)
                throw new DataException("GDataWriter." + name + " takes no " + t.Name);
            try
            {
                m.Invoke(null, new object[] { bw, value });
            }
            catch (TargetInvocationException e)
            {
                throw new DataException("GDataWriter." + name + "(" + t.Name + "): " + e.InnerException.Message);
            }
        }
    }
}
