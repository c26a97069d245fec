/*
 * Tests EnumHelper on a sample enum in which Red and Green carry EnumMapper descriptions and Blue
 * has none. The tests check that a description falls back to the member name, or to the number for
 * a value with no member. They also check that non-enum types are rejected, and that an enum bound
 * to a ComboBox, with or without an extra first item, reads the selection back as the enum value.
 */
using System;
using System.Windows.Forms;
using BrideDex.Utility.Enums;
using Xunit;

namespace BrideDex.Utility.Tests
{
    public class EnumHelperTests
    {
        public enum Color
        {
            [EnumMapper(Description = "红")]
            Red = 1,
            [EnumMapper(Description = "绿")]
            Green = 2,
            /// <summary>
            /// Blue has no attribute, so it shows the fallbacks: LoadMapper gives null and
            /// LoadDescription gives "Blue".
            /// </summary>
            Blue = 4,
        }

        [Fact]
        public void DescriptionsComeFromEnumMapperOrTheName()
        {
            var entries = EnumHelper.LoadEnum<Color>();
            Assert.Equal("Red,Green,Blue", string.Join(",", entries.ConvertAll(e => e.Key)));
            Assert.Equal("红", entries[0].Value.Description);
            Assert.Null(entries[2].Value);
            Assert.Equal("绿", EnumHelper.LoadDescription(Color.Green));
            Assert.Equal("Blue", EnumHelper.LoadDescription(Color.Blue));
            // 3 is no member (Red is 1, Green is 2), so the description is the number as text.
            Assert.Equal("3", EnumHelper.LoadDescription((Color)3));
            Assert.Equal("绿", EnumHelper.LoadDescription<Color>("Green"));
            // The string may be a member name or its number: "1" finds Red.
            Assert.Equal("红", EnumHelper.LoadDescription<Color>("1"));
            Assert.Equal("绿", EnumHelper.LoadMapper<Color>("Green").Description);
            Assert.Null(EnumHelper.LoadMapper(Color.Blue));
        }

        [Fact]
        public void CheckIsTypeEnumReportsOrThrows()
        {
            Assert.True(EnumHelper.CheckIsTypeEnum(typeof(Color), true));
            Assert.False(EnumHelper.CheckIsTypeEnum(null, false));
            Assert.False(EnumHelper.CheckIsTypeEnum(typeof(int), false));
            // When asked to throw, a null type raises NullReferenceException and a non-enum type
            // raises a plain Exception; LoadEnum<int> raises a plain Exception too.
            Assert.Throws<NullReferenceException>(() => EnumHelper.CheckIsTypeEnum(null, true));
            Assert.Throws<Exception>(() => EnumHelper.CheckIsTypeEnum(typeof(int), true));
            Assert.Throws<Exception>(() => EnumHelper.LoadEnum<int>());
        }

        [Fact]
        public void ComboBoxBindsTheEnumAndGivesTheSelectionBack()
        {
            using (Form form = new Form())
            {
                ComboBox plain = new ComboBox();
                ComboBox withFirst = new ComboBox();
                form.Controls.Add(plain);
                form.Controls.Add(withFirst);
                EnumHelper.BindEnumToComboBox<Color>(plain);
                EnumHelper.BindEnumToComboBox<Color>(withFirst, "全部", "");
                form.Show();
                Assert.Equal(3, plain.Items.Count);
                Assert.Equal("Blue", plain.GetItemText(plain.Items[2]));
                plain.SelectedIndex = 1;
                // SelectedValue is the member name, not its number.
                Assert.Equal("Green", plain.SelectedValue);
                Assert.Equal(Color.Green, EnumHelper.LoadEnumComboBoxCurrentSelect<Color>(plain));
                Assert.Equal(4, withFirst.Items.Count);
                Assert.Equal("全部", withFirst.GetItemText(withFirst.Items[0]));
                withFirst.SelectedIndex = 0;
                // The extra first item maps to default(Color), which is 0 and matches no member of
                // Color.
                Assert.Equal(default(Color), EnumHelper.LoadEnumComboBoxCurrentSelect<Color>(withFirst));
                withFirst.SelectedIndex = 1;
                Assert.Equal(Color.Red, EnumHelper.LoadEnumComboBoxCurrentSelect<Color>(withFirst));
            }
        }
    }
}
