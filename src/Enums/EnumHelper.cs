/*
 * Reads enum members together with their optional EnumMapperAttribute through reflection. It uses
 * them to fill WinForms combo boxes, look up descriptions and mappers, and read back the selected
 * member. LoadEnum is the base: it lists each member with its attribute, or null, and the lookup
 * methods scan that list, falling back to the member name when no attribute is present. Combo
 * boxes are bound to string pairs, with Key as the member name and Value as the shown text;
 * LoadEnumComboBoxCurrentSelect parses that Key back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace BrideDex.Utility.Enums
{
    public static class EnumHelper
    {
        public static void BindEnumToComboBox<T>(ComboBox cb) where T : struct
        {
            BindEnumToComboBox<T>(cb, null, null);
        }

        public static void BindEnumToComboBox<T>(ComboBox cb, string firstItemText, string firstItemValue) where T : struct
        {
            var datas = LoadEnum<T>()
                .ConvertAll(pair=> { return new KeyValuePair<string, string>(pair.Key.ToString(), pair.Value != null ? pair.Value.Description : pair.Key.ToString()); });
            // The extra first entry is added only when both text and value are given. For example,
            // ("All", "-1") becomes Key "-1", Value "All" at index 0.
            if (firstItemValue != null && firstItemText != null)
            {
                KeyValuePair<string, string> value = new KeyValuePair<string, string>(firstItemValue, firstItemText);
                datas.Insert(0, value);
            }
            cb.DataSource = datas;
            cb.DisplayMember = "Value";
            cb.ValueMember = "Key";
        }

        /// <summary>
        /// Returns false for a null or non-enum type, or throws instead when isThrowException is
        /// true.
        /// </summary>
        public static bool CheckIsTypeEnum(Type enumType, bool isThrowException)
        {
            if (enumType == null)
            {
                if (isThrowException)
                {
                    throw new NullReferenceException(string.Format("类型参数{0}不能为空", "enumType"));
                }
                return false;
            }
            if (!enumType.IsEnum)
            {
                if (isThrowException)
                {
                    throw new Exception(string.Format("类型{0}必须要为枚举", enumType.FullName));
                }
                return false;
            }
            return true;
        }

        public static string LoadDescription<T>(object obj) where T : struct
        {
            if (CheckIsTypeEnum(typeof(T), true))
            {
                // obj is parsed through its ToString, so a member name such as "Red" or a numeric
                // string both work. Text that is neither makes Enum.Parse throw.
                T typeValue = (T)Enum.Parse(typeof(T), obj.ToString());
                return LoadDescription<T>(typeValue);
            }
            return "";
        }

        public static string LoadDescription<T>(T t) where T : struct
        {
            // The member's name is the fallback when it has no attribute or matches no listed
            // member, such as a combined flags value.
            string desc = t.ToString();
            foreach (KeyValuePair<T, EnumMapperAttribute> pair in LoadEnum<T>())
            {
                if (pair.Key.Equals(t))
                {
                    return pair.Value != null ? pair.Value.Description : desc;
                }
            }
            return desc;
        }

        public static List<KeyValuePair<T, EnumMapperAttribute>> LoadEnum<T>() where T : struct
        {
            List<KeyValuePair<T, EnumMapperAttribute>> list = new List<KeyValuePair<T, EnumMapperAttribute>>();
            if (CheckIsTypeEnum(typeof(T), true))
            {
                // Enum.GetValues returns an array of the enum type itself, so the T[] cast
                // succeeds. Each member's field is looked up by name to read its attribute.
                Array.ForEach(Enum.GetValues(typeof(T)) as T[], delegate(T enumValue)
                {
                    list.Add(new KeyValuePair<T, EnumMapperAttribute>
                        (enumValue,
                        EnumMapperAttribute.GetSelf(typeof(T).GetField(enumValue.ToString()))));
                });
            }
            return list;
        }

        public static T LoadEnumComboBoxCurrentSelect<T>(ComboBox cb) where T : struct
        {
            T retValue = default(T);
            // The cast expects a box bound by BindEnumToComboBox. With no selection, unboxing null
            // throws NullReferenceException.
            KeyValuePair<string, string> pair = (KeyValuePair<string, string>)cb.SelectedItem;
            string key = pair.Key;
            // With a string, IsDefined checks member names, so a key that isn't one, such as the
            // inserted first item's value, yields default(T).
            if (Enum.IsDefined(typeof(T), key))
            {
                retValue = (T)Enum.Parse(typeof(T), key);
            }
            return retValue;
        }

        public static EnumMapperAttribute LoadMapper<T>(object obj) where T : struct
        {
            // No enum check runs before Enum.Parse here; Parse itself throws ArgumentException for
            // a non-enum T.
            T t = (T)Enum.Parse(typeof(T), obj.ToString());
            return LoadMapper(t);
        }

        public static EnumMapperAttribute LoadMapper<T>(T t) where T : struct
        {
            if (CheckIsTypeEnum(typeof(T), true))
            {
                foreach (KeyValuePair<T, EnumMapperAttribute> pair in LoadEnum<T>())
                {
                    if (pair.Key.Equals(t))
                    {
                        return pair.Value;
                    }
                }
            }
            return null;
        }
    }
}
