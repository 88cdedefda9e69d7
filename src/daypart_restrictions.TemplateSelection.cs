/*
 * When a template is picked in the combo box, the handler loads that template's stored row by the
 * selected item's Id and copies the template's name into the name box. It then sets the weekday
 * checkboxes, the template-active checkbox and up to 168 hour-cell checkboxes, each ticked only
 * when its stored value converts to 1.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows.Forms;


using System.Net.Mail;
using System.Runtime.InteropServices;
using NAudio.Wave;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;




using System.Linq;

namespace VisualSegueEditorv2
{
    public partial class daypart_restrictions : Form
    {




        private void comboBoxTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            // grab the DB id
            if (comboBoxTemplates.SelectedItem == null) return;
            // The selected item must expose an Id property at run time, or the dynamic binding
            // throws.
            int templateId = ((dynamic)comboBoxTemplates.SelectedItem).Id;

            // update the name-box
            textBoxTemplateName6Plus.Text = comboBoxTemplates.Text;

            // pull that row
            var data = ReadTemplateById(templateId);

            // 1) fill active-day checkboxes
            checkBox_Monday_Active.Checked = Convert.ToInt32(data.MonActive) == 1;
            checkBox_Tuesday_Active.Checked = Convert.ToInt32(data.TueActive) == 1;
            checkBox_Wednesday_Active.Checked = Convert.ToInt32(data.WedActive) == 1;
            checkBox_Thursday_Active.Checked = Convert.ToInt32(data.ThuActive) == 1;
            checkBox_Friday_Active.Checked = Convert.ToInt32(data.FriActive) == 1;
            checkBox_Saturday_Active.Checked = Convert.ToInt32(data.SatActive) == 1;
            checkBox_Sunday_Active.Checked = Convert.ToInt32(data.SunActive) == 1;
            checkBoxActiveV61Above.Checked = Convert.ToInt32(data.TemplateActive) == 1;

            // 2) fill each hour cell
            for (int day = 0; day <= 6; day++)
                for (int hour = 0; hour < 24; hour++)
                {
                    string dayCode = $"D{day}";
                    // The hour is zero-padded, so day 2, hour 7 gives the control name
                    // checkBox_D2_H07.
                    string hh = $"H{hour:D2}";
                    string ctl = $"checkBox_{dayCode}_{hh}";

                    // The search includes nested containers, and a name with no matching CheckBox
                    // is skipped.
                    if (Controls.Find(ctl, true).FirstOrDefault() is CheckBox cb)
                    {
                        // dynamic data has keys D0_H00 … D6_H23
                        string key = $"{dayCode}_{hh}";
                        // dynamic → IDictionary<string,object> lookup
                        var dict = (IDictionary<string, object>)data;
                        // A missing key leaves the box as it was, so it can keep the previous
                        // template's tick.
                        if (dict.TryGetValue(key, out var val))
                            cb.Checked = Convert.ToInt32(val) == 1;
                    }
                }
        }
    }

}
