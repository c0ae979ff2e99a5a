using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;



namespace RoadApp
{
    public class Globals
    {
        public Globals()
        {
        }
        /// <summary>
        /// Element 0 is a prompt, not a soil type.
        /// </summary>
        public static string[] Грунты = new string[] {"Выберите тип грунта", "Песок крупный с содержанием пылевато-глинистой фракции: 0%", "Песок крупный с содержанием пылевато-глинистой фракции: 5%", "Песок средней крупности с содержанием пылевато-глинистой фракции: 0%", "Песок средней крупности с содержанием пылевато-глинистой фракции: 5%", "Песок мелкий с содержанием пылевато-глинистой фракции: 0%", "Песок мелкий с содержанием пылевато-глинистой фракции: 5%", "Песок мелкий с содержанием пылевато-глинистой фракции: 8%", "Супесь легкая", "Супесь пылеватая, тяжелая пылеватая", "Супесь легкая крупная", "Суглинок легкий, тяжелый", "Суглинок легкий пылеватый, тяжелый пылеватый", "Глины" };

        /// <summary>
        /// This list has no prompt entry, so its first element is already a material.
        /// </summary>
        public static string[] ДополнительныйСлой = { "Песок крупный с содержанием пылевато-глинистой фракции: 0%", "Песок крупный с содержанием пылевато-глинистой фракции: 5%", "Песок средней крупности с содержанием пылевато-глинистой фракции: 0%", "Песок средней крупности с содержанием пылевато-глинистой фракции: 5%",
    "Щебеночные/гравийные смеси с непрерывная гранулометрией (С3 - 80 мм)", "Щебеночные/гравийные смеси с непрерывная гранулометрией (С4 - 80 мм)", "Щебеночные/гравийные смеси с непрерывная гранулометрией (С5 - 40 мм)", "Щебеночные/гравийные смеси с непрерывная гранулометрией (С6 - 20 мм)", "Щебеночные/гравийные смеси с непрерывная гранулометрией (С7 - 20 мм)",
    "Шлаковая щебеночно-песчаная смесь из неактивных и слабоактивных шлаков (C1 - 70 мм)", "Шлаковая щебеночно-песчаная смесь из неактивных и слабоактивных шлаков (C2 - 70 мм)", "Шлаковая щебеночно-песчаная смесь из неактивных и слабоактивных шлаков (C4 - 40 мм)", "Шлаковая щебеночно-песчаная смесь из неактивных и слабоактивных шлаков (C6 - 20 мм)" };

    }

    public static class BinarySerialization
    {
        /// <summary>
        /// Write an object to a binary file.
        /// </summary>
        /// <typeparam name="T">Class type to use</typeparam>
        /// <param name="filePath">Binary file path</param>
        /// <param name="objectToWrite">Object to write</param>
        /// <param name="append">If false the file will be overwritten if it already exists. If true the contents will be appended to the file.</param>
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            // Append writes another serialized graph after the existing one. The reader
            // deserializes only the first graph, so appended objects are never returned.
            using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(stream, objectToWrite);
            }
        }

        /// <summary>
        /// Reads an object instance from a binary file. Only the project's own types, their lists
        /// and arrays, strings and primitives are read; any other type in the file stops the read.
        /// </summary>
        /// <typeparam name="T">Class type to use</typeparam>
        /// <param name="filePath">Binary file path</param>
        /// <returns>Read object</returns>
        public static T ReadFromBinaryFile<T>(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Open))
            {
                // The binder is checked for every type named in the stream, so a file naming any
                // type outside the allowed set fails before that type is created.
                var binaryFormatter = new BinaryFormatter { Binder = new ProjectTypesBinder() };
                // A stored root of another type throws InvalidCastException.
                return (T)binaryFormatter.Deserialize(stream);
            }
        }

        private sealed class ProjectTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // An unresolvable name yields null here and is rejected with the same exception as
                // a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !isProjectType(type))
                    throw new SerializationException("Недопустимый тип в файле проекта: " + typeName);
                return type;
            }

            private static bool isProjectType(Type type)
            {
                if (type.IsArray) return isProjectType(type.GetElementType());
                // Only List<T> is accepted among generic types. Dictionary or Nullable are refused
                // even when their arguments are project types.
                if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && isProjectType(type.GetGenericArguments()[0]);
                // DateTime and decimal are not primitives, so fields of those types make the read
                // fail.
                return type.Assembly == typeof(Summary).Assembly || type.IsPrimitive || type == typeof(string);
            }
        }
    }

}
