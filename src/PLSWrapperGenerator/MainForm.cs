/*
 * Builds the whole window in code: a row of user, password and database fields above a tab control
 * holding a welcome page, a C# wrapper generator and a table API generator. The wrapper button
 * copies the three fields into static DBMethods properties, reads two templates from a Templates
 * folder beside the executable and shows CSharpWrapperGenerator's output. The table API button
 * picks a PLSTAPIGenerator method by the combo box index. Any exception from either generator is
 * shown in an error box instead of leaving the click handler.
 */
using System;
using System.IO;
using System.Windows.Forms;
using plsqlutils.plsqldoc.reader;
using plstapi;

namespace PLSWrapperGenerator
{
    /// <summary>
    /// The main window: the welcome page and the two generators, which share the database
    /// connection fields above the tabs.
    /// </summary>
    public class MainForm : Form
    {
        private TextBox userBox;
        private TextBox passwordBox;
        private TextBox databaseBox;
        private TabControl tabs;
        private WelcomeControl welcomeControl;
        private TextBox sourceBox;
        private TextBox namespaceBox;
        private CheckBox packageModeCheck;
        private TextBox wrapperOutputBox;
        private TextBox tableNameBox;
        private ComboBox tapiKindCombo;
        private TextBox tapiOutputBox;

        /// <summary>
        /// The generator of each choice in tapiKindCombo, in the same order
        /// </summary>
        private static readonly Func<String, String, String, String, String>[] tapiGenerators =
            { PLSTAPIGenerator.GeneratePackageBodyAndHeader, PLSTAPIGenerator.GeneratePackageBody, PLSTAPIGenerator.GeneratePackageHeader };

        public MainForm()
        {
            InitializeComponent();
        }

        private void versionInfoButton_Click(object sender, EventArgs e)
        {
            welcomeControl.GoVersionInfo();
        }

        /// <summary>
        /// The DBMethods properties are static, so the values set here stay in force after the
        /// click, for later generations and for anything else in the process.
        /// </summary>
        private void wrapperGenerateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty field is null, so %type types stay as written when no database is given.
                DBMethods.DBUser = userBox.Text.Length > 0 ? userBox.Text : null;
                DBMethods.DBPass = passwordBox.Text.Length > 0 ? passwordBox.Text : null;
                DBMethods.DBName = databaseBox.Text.Length > 0 ? databaseBox.Text : null;
                // BaseDirectory rather than the current directory, so the templates are found
                // wherever the program is started from; a missing template file throws and lands
                // in the catch below.
                String templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
                ShowOutput(wrapperOutputBox, CSharpWrapperGenerator.Generate(sourceBox.Text, namespaceBox.Text,
                    File.ReadAllText(Path.Combine(templates, "ClassTemplate.txt")),
                    File.ReadAllText(Path.Combine(templates, "MethodTemplate.txt")), packageModeCheck.Checked));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void tapiGenerateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The combo is a drop-down list whose index is set to 0 at start, so it stays
                // within 0 to 2, and its items must keep the order of tapiGenerators. Empty fields
                // are passed here as empty strings, not null.
                ShowOutput(tapiOutputBox, tapiGenerators[tapiKindCombo.SelectedIndex](tableNameBox.Text, userBox.Text, passwordBox.Text, databaseBox.Text));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A multi-line text box breaks lines at "\r\n" only.
        /// </summary>
        private static void ShowOutput(TextBox box, String source)
        {
            // Collapsing first keeps existing pairs from doubling: "a\r\nb\nc" becomes "a\nb\nc"
            // and then "a\r\nb\r\nc".
            box.Text = source.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        /// <summary>
        /// A multi-line, scrolling text box that fills the rest of its tab
        /// </summary>
        private static TextBox SourceBox(String name, DockStyle dock)
        {
            TextBox box = new TextBox();
            box.Name = name;
            box.Multiline = true;
            box.ScrollBars = ScrollBars.Both;
            box.WordWrap = false;
            box.AcceptsTab = true;
            box.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            box.Dock = dock;
            // Only the Left-docked source box uses this width; a Fill-docked box takes whatever
            // space is left.
            box.Width = 440;
            return box;
        }

        /// <summary>
        /// A row of labelled fields and buttons along the top of its parent
        /// </summary>
        private static FlowLayoutPanel FieldRow(params Control[] controls)
        {
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.Dock = DockStyle.Top;
            row.Height = 32;
            foreach (Control c in controls)
            {
                if (c is Label)
                {
                    c.AutoSize = true;
                    // Labels size to their text and sit 6 pixels lower, level with the text boxes
                    // in the 32-pixel row.
                    c.Padding = new Padding(0, 6, 0, 0);
                }
                row.Controls.Add(c);
            }
            return row;
        }

        private static Label FieldLabel(String text)
        {
            Label label = new Label();
            label.Text = text;
            return label;
        }

        private static TextBox Field(String name, int width)
        {
            TextBox box = new TextBox();
            box.Name = name;
            box.Width = width;
            return box;
        }

        private static Button GenerateButton(String name, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = "Generate";
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Docked controls are laid out from the last added to the first, so each tab adds its Fill
        /// box first and its top row last; the row then spans the full width and the boxes share
        /// what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.userBox = Field("userBox", 100);
            this.passwordBox = Field("passwordBox", 100);
            this.passwordBox.PasswordChar = '*';
            this.databaseBox = Field("databaseBox", 200);
            this.tabs = new TabControl();
            this.tabs.Name = "tabs";
            this.tabs.Dock = DockStyle.Fill;
            // 
            // welcome tab
            // 
            this.welcomeControl = new WelcomeControl();
            this.welcomeControl.Dock = DockStyle.Fill;
            Button versionInfoButton = new Button();
            versionInfoButton.Name = "versionInfoButton";
            versionInfoButton.Text = "Version info";
            versionInfoButton.AutoSize = true;
            versionInfoButton.Click += new EventHandler(this.versionInfoButton_Click);
            TabPage welcomeTab = new TabPage("Welcome");
            welcomeTab.Controls.Add(this.welcomeControl);
            welcomeTab.Controls.Add(FieldRow(versionInfoButton));
            // 
            // C# wrapper tab
            // 
            this.sourceBox = SourceBox("sourceBox", DockStyle.Left);
            this.wrapperOutputBox = SourceBox("wrapperOutputBox", DockStyle.Fill);
            this.namespaceBox = Field("namespaceBox", 200);
            this.packageModeCheck = new CheckBox();
            this.packageModeCheck.Name = "packageModeCheck";
            this.packageModeCheck.Text = "Package mode";
            this.packageModeCheck.AutoSize = true;
            TabPage wrapperTab = new TabPage("C# wrapper");
            wrapperTab.Controls.Add(this.wrapperOutputBox);
            wrapperTab.Controls.Add(this.sourceBox);
            wrapperTab.Controls.Add(FieldRow(FieldLabel("Namespace"), this.namespaceBox, this.packageModeCheck,
                GenerateButton("wrapperGenerateButton", new EventHandler(this.wrapperGenerateButton_Click))));
            // 
            // table API tab
            // 
            this.tableNameBox = Field("tableNameBox", 200);
            this.tapiKindCombo = new ComboBox();
            this.tapiKindCombo.Name = "tapiKindCombo";
            this.tapiKindCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tapiKindCombo.Items.AddRange(new object[] { "Spec and body", "Body", "Spec" });
            this.tapiKindCombo.SelectedIndex = 0;
            this.tapiOutputBox = SourceBox("tapiOutputBox", DockStyle.Fill);
            TabPage tapiTab = new TabPage("Table API");
            tapiTab.Controls.Add(this.tapiOutputBox);
            tapiTab.Controls.Add(FieldRow(FieldLabel("Table"), this.tableNameBox, this.tapiKindCombo,
                GenerateButton("tapiGenerateButton", new EventHandler(this.tapiGenerateButton_Click))));

            this.tabs.TabPages.AddRange(new TabPage[] { welcomeTab, wrapperTab, tapiTab });
            // 
            // MainForm
            // 
            this.Controls.Add(this.tabs);
            this.Controls.Add(FieldRow(FieldLabel("User"), this.userBox, FieldLabel("Password"), this.passwordBox,
                FieldLabel("Database"), this.databaseBox));
            this.ClientSize = new System.Drawing.Size(900, 560);
            this.Name = "MainForm";
            this.Text = "PL/SQL tools";
            this.ResumeLayout(false);
        }
    }
}
