/*
 * Exercises the custom fields form opened for the test post: the grid bound to a BindingList of
 * fields, the links for recently used keys, and the PHP snippet panel. Edits are made inside On
 * and are kept with buttonOK or dropped with buttonCancel. They are checked after Finished by
 * reading the post back with metaWeblog.getPost. One test replaces the plug-in's static
 * RecentCustomFields dictionary through reflection and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using WordpressPlugin;
using WriterHost;
using Xunit;

public class CustomFieldsTests : Driver
{
    CustomFieldsForm OpenFields()
    {
        Publish("Custom Fields");
        return WaitFor<CustomFieldsForm>();
    }

    static DataGridView Grid(Form form) { return Find<DataGridView>(form, "dataGridViewFields"); }
    static BindingList<CustomField> Fields(Form form) { return (BindingList<CustomField>)Grid(form).DataSource; }

    static DataGridViewRow Row(Form form, string key)
    {
        // Cell 1 holds the key and cell 2 the value. The grid's empty new row is skipped, and
        // Single throws if the key is missing or repeated.
        return Grid(form).Rows.Cast<DataGridViewRow>().Single(r => !r.IsNewRow && (string)r.Cells[1].Value == key);
    }

    /// <summary>The test post's custom fields on the blog, as key=value.</summary>
    static string[] BlogFields()
    {
        XmlDocument post = Blog("metaWeblog.getPost", "100");
        // Fields are sorted ordinally so the expected arrays are fixed. For example, "Mood Today"
        // sorts before "mood" because 'M' (77) comes before 'm' (109).
        return post.SelectNodes("//member[name='custom_fields']//struct").Cast<XmlNode>()
            .Select(s => s.SelectSingleNode("member[name='key']/value").InnerText + "=" + s.SelectSingleNode("member[name='value']/value").InnerText)
            .OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void EditsTheCustomFieldsOfThePublishedPostAndCancelSendsNothing()
    {
        CustomFieldsForm form = OpenFields();
        Assert.Equal(new[] { "Mood Today", "mood" }, On(form, () => Fields(form).Select(f => f.Key).OrderBy(k => k, StringComparer.Ordinal).ToArray()));
        On(form, () =>
        {
            Row(form, "mood").Cells[2].Value = "glad";
            // Rows typed into the grid's new row: one with a key, one without.
            Fields(form).Add(new CustomField { Key = "weather", Value = "rain" });
            Fields(form).Add(new CustomField { Key = "", Value = "keyless" });
        });
        Click(form, "buttonOK");
        Finished();
        // The keyless row is dropped and the edited and added rows are sent, giving three fields.
        Assert.Equal(new[] { "Mood Today=sunny", "mood=glad", "weather=rain" }, BlogFields());

        form = OpenFields();
        On(form, () => Row(form, "mood").Cells[2].Value = "sad");
        Click(form, "buttonCancel");
        Finished();
        Assert.Equal(new[] { "Mood Today=sunny", "mood=glad", "weather=rain" }, BlogFields());
    }

    [Fact]
    public void RecentlyUsedKeysAreKeptInTheOptionsAndShownAsLinksThatAddARow()
    {
        CustomFieldsForm form = OpenFields();
        On(form, () => Row(form, "Mood Today").Cells[2].Value = "cloudy");
        Click(form, "buttonOK");
        Finished();
        using (RegistryKey recent = Registry.CurrentUser.OpenSubKey(Host.OptionsKey + @"\385FDF11-76DE-4a94-957B-E42E2BD82F11\recent_custom_fields"))
            Assert.Contains("Mood Today", recent.GetValueNames());

        form = OpenFields();
        // The recent key saved above now appears as a link. Clicking it adds a third row, index 2,
        // whose value is filled in next.
        LinkLabel link = On(form, () => Find<FlowLayoutPanel>(form, "flowLayoutPanelRecent").Controls.OfType<LinkLabel>().Single(l => l.Text == "Mood Today"));
        Raise(link, "OnClick", EventArgs.Empty);
        On(form, () => Grid(form).Rows[2].Cells[2].Value = "rainy");
        Click(form, "buttonOK");
        Finished();
        // Both rows with the same key are kept, so the post now holds two "Mood Today" fields.
        Assert.Equal(new[] { "Mood Today=cloudy", "Mood Today=rainy", "mood=happy" }, BlogFields());
    }

    [Fact]
    public void RecentKeysAreShownNewestFirstThirtyAtMost()
    {
        // The dictionary maps each key to a number. Its original entries are copied so the finally
        // block can put them back for other tests.
        var recent = (SortedDictionary<string, int>)typeof(CustomFieldsPlugin).GetField("RecentCustomFields", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var kept = new Dictionary<string, int>(recent);
        recent.Clear();
        for (int i = 0; i < 35; i++)
            recent["key" + i] = i;
        try
        {
            OnUi(() =>
            {
                using (var form = new CustomFieldsForm(new BindingList<CustomField>()))
                {
                    string[] links = Find<FlowLayoutPanel>(form, "flowLayoutPanelRecent").Controls.Cast<Control>().Select(c => c.Text).ToArray();
                    // Keys 0 to 34 are given the numbers 0 to 34. The form shows the highest
                    // number first and at most thirty links, so it lists key34 down to key5 and
                    // leaves out the five lowest.
                    Assert.Equal(Enumerable.Range(5, 30).Reverse().Select(i => "key" + i), links);
                }
            });
        }
        finally
        {
            recent.Clear();
            foreach (var pair in kept)
                recent[pair.Key] = pair.Value;
        }
    }

    [Fact]
    public void ShowsPhpTemplateCodeForTheCurrentFieldsKey()
    {
        CustomFieldsForm form = OpenFields();
        var code = Find<TextBox>(form, "textBoxPHPCode");
        // The snippet box lies below the client area until the checkbox is ticked and the form
        // grows past it.
        Assert.True(On(form, () => form.ClientSize.Height < code.Top));
        On(form, () =>
        {
            Grid(form).CurrentCell = Row(form, "Mood Today").Cells[1];
            Find<CheckBox>(form, "checkBoxPHP").Checked = true;
        });
        Assert.True(On(form, () => form.ClientSize.Height > code.Bottom));
        // The snippet's variable is the key in lower case with its space removed.
        Assert.Contains("<?php $moodtoday = get_post_meta($post->ID, 'Mood Today', true); ?>", code.Text);
        Assert.Contains("<?php if($moodtoday) echo $moodtoday; ?>", code.Text);
        Click(form, "buttonCancel");
        Finished();
    }
}
