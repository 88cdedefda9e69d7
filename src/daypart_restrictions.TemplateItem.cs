/*
 * Holds one template row's id, name and active flag, nested for use within the
 * daypart_restrictions form.
 */
using System.Windows.Forms;
using MySqlConnector;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;

namespace VisualSegueEditorv2
{
    public partial class daypart_restrictions : Form
    {
        private class TemplateItem
        {
            public int Id { get; set; }
            public string TemplateName { get; set; }
            public int TemplateActive { get; set; }
        }
    }
}
