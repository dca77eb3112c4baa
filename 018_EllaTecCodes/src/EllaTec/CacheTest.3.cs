/*
 * Creates the form's tab pages, grid, buttons and menu items, lays them out, and wires their click
 * handlers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EllaTec
{
    public partial class CacheTest : Form
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
          this.components = new System.ComponentModel.Container();
          this.allTasksButton = new System.Windows.Forms.Button();
          this.printTaskButton = new System.Windows.Forms.Button();
          this.taskButton5 = new System.Windows.Forms.Button();
          this.addDependencyButton = new System.Windows.Forms.Button();
          this.taskButton4 = new System.Windows.Forms.Button();
          this.firstFilterLabel = new System.Windows.Forms.Label();
          this.firstFilterTextBox = new System.Windows.Forms.TextBox();
          this.filterButton = new System.Windows.Forms.Button();
          this.tasksGrid = new System.Windows.Forms.DataGridView();
          this.tabControl = new System.Windows.Forms.TabControl();
          this.tasksTabPage = new System.Windows.Forms.TabPage();
          this.filterComboBox = new System.Windows.Forms.ComboBox();
          this.extraFilterButton = new System.Windows.Forms.Button();
          this.secondFilterTextBox = new System.Windows.Forms.TextBox();
          this.secondFilterLabel = new System.Windows.Forms.Label();
          this.taskActionsTabPage = new System.Windows.Forms.TabPage();
          this.taskButton8 = new System.Windows.Forms.Button();
          this.taskButton7 = new System.Windows.Forms.Button();
          this.taskButton6 = new System.Windows.Forms.Button();
          this.taskEditTabPage = new System.Windows.Forms.TabPage();
          this.statusButton = new System.Windows.Forms.Button();
          this.sideTextBox = new System.Windows.Forms.TextBox();
          this.sideButton = new System.Windows.Forms.Button();
          this.editButton2 = new System.Windows.Forms.Button();
          this.editButton1 = new System.Windows.Forms.Button();
          this.fifthTextBox = new System.Windows.Forms.TextBox();
          this.fifthLabel = new System.Windows.Forms.Label();
          this.nameTextBox = new System.Windows.Forms.TextBox();
          this.nameLabel = new System.Windows.Forms.Label();
          this.thirdTextBox = new System.Windows.Forms.TextBox();
          this.thirdLabel = new System.Windows.Forms.Label();
          this.fourthTextBox = new System.Windows.Forms.TextBox();
          this.fourthLabel = new System.Windows.Forms.Label();
          this.firstTextBox = new System.Windows.Forms.TextBox();
          this.firstLabel = new System.Windows.Forms.Label();
          this.runTabPage = new System.Windows.Forms.TabPage();
          this.runButton = new System.Windows.Forms.Button();
          this.loadTabPage = new System.Windows.Forms.TabPage();
          this.loadButton = new System.Windows.Forms.Button();
          this.toolsTabPage = new System.Windows.Forms.TabPage();
          this.toolButton1 = new System.Windows.Forms.Button();
          this.toolButton2 = new System.Windows.Forms.Button();
          this.projectTabPage = new System.Windows.Forms.TabPage();
          this.projectListView = new System.Windows.Forms.ListView();
          this.projectTextBox = new System.Windows.Forms.TextBox();
          this.projectLabel = new System.Windows.Forms.Label();
          this.projectButton = new System.Windows.Forms.Button();
          this.clientTextBox = new System.Windows.Forms.TextBox();
          this.clientLabel = new System.Windows.Forms.Label();
          this.deleteTabPage = new System.Windows.Forms.TabPage();
          this.deleteButton = new System.Windows.Forms.Button();
          this.lookupTabPage = new System.Windows.Forms.TabPage();
          this.lookupButton = new System.Windows.Forms.Button();
          this.lookupTextBox = new System.Windows.Forms.TextBox();
          this.outputTextBox = new System.Windows.Forms.TextBox();
          this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
          this.menuItem1 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem2 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem3 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem4 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem5 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem6 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem7 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem8 = new System.Windows.Forms.ToolStripMenuItem();
          this.menuItem9 = new System.Windows.Forms.ToolStripMenuItem();
          this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
          this.saveButton = new System.Windows.Forms.Button();
          ((System.ComponentModel.ISupportInitialize)(this.tasksGrid)).BeginInit();
          this.tabControl.SuspendLayout();
          this.tasksTabPage.SuspendLayout();
          this.taskActionsTabPage.SuspendLayout();
          this.taskEditTabPage.SuspendLayout();
          this.runTabPage.SuspendLayout();
          this.loadTabPage.SuspendLayout();
          this.toolsTabPage.SuspendLayout();
          this.projectTabPage.SuspendLayout();
          this.deleteTabPage.SuspendLayout();
          this.lookupTabPage.SuspendLayout();
          this.contextMenu.SuspendLayout();
          this.SuspendLayout();
          // 
          // allTasksButton
          // 
          this.allTasksButton.Location = new System.Drawing.Point(7, 5);
          this.allTasksButton.Margin = new System.Windows.Forms.Padding(2);
          this.allTasksButton.Name = "allTasksButton";
          this.allTasksButton.Size = new System.Drawing.Size(107, 37);
          this.allTasksButton.TabIndex = 0;
          this.allTasksButton.Text = "Все задачи";
          this.allTasksButton.UseVisualStyleBackColor = true;
          this.allTasksButton.Click += new System.EventHandler(this.allTasksButton_Click);
          // 
          // printTaskButton
          // 
          this.printTaskButton.Location = new System.Drawing.Point(7, 46);
          this.printTaskButton.Margin = new System.Windows.Forms.Padding(2);
          this.printTaskButton.Name = "printTaskButton";
          this.printTaskButton.Size = new System.Drawing.Size(107, 37);
          this.printTaskButton.TabIndex = 0;
          this.printTaskButton.Text = "Печать задачи";
          this.printTaskButton.UseVisualStyleBackColor = true;
          this.printTaskButton.Click += new System.EventHandler(this.printTaskButton_Click);
          // 
          // taskButton5
          // 
          this.taskButton5.Location = new System.Drawing.Point(7, 169);
          this.taskButton5.Margin = new System.Windows.Forms.Padding(2);
          this.taskButton5.Name = "taskButton5";
          this.taskButton5.Size = new System.Drawing.Size(107, 37);
          this.taskButton5.TabIndex = 1;
          this.taskButton5.Text = "taskButton5";
          this.taskButton5.UseVisualStyleBackColor = true;
          this.taskButton5.Click += new System.EventHandler(this.taskButton5_Click);
          // 
          // addDependencyButton
          // 
          this.addDependencyButton.Location = new System.Drawing.Point(7, 87);
          this.addDependencyButton.Margin = new System.Windows.Forms.Padding(2);
          this.addDependencyButton.Name = "addDependencyButton";
          this.addDependencyButton.Size = new System.Drawing.Size(107, 37);
          this.addDependencyButton.TabIndex = 2;
          this.addDependencyButton.Text = "Добавить зависимость";
          this.addDependencyButton.UseVisualStyleBackColor = true;
          this.addDependencyButton.Click += new System.EventHandler(this.addDependencyButton_Click);
          // 
          // taskButton4
          // 
          this.taskButton4.Location = new System.Drawing.Point(7, 128);
          this.taskButton4.Margin = new System.Windows.Forms.Padding(2);
          this.taskButton4.Name = "taskButton4";
          this.taskButton4.Size = new System.Drawing.Size(107, 37);
          this.taskButton4.TabIndex = 2;
          this.taskButton4.Text = "taskButton4";
          this.taskButton4.UseVisualStyleBackColor = true;
          this.taskButton4.Click += new System.EventHandler(this.taskButton4_Click);
          // 
          // firstFilterLabel
          // 
          this.firstFilterLabel.AutoSize = true;
          this.firstFilterLabel.Location = new System.Drawing.Point(9, 17);
          this.firstFilterLabel.Name = "firstFilterLabel";
          this.firstFilterLabel.Size = new System.Drawing.Size(23, 12);
          this.firstFilterLabel.TabIndex = 3;
          this.firstFilterLabel.Text = "firstFilterLabel";
          // 
          // firstFilterTextBox
          // 
          this.firstFilterTextBox.Location = new System.Drawing.Point(38, 14);
          this.firstFilterTextBox.Name = "firstFilterTextBox";
          this.firstFilterTextBox.Size = new System.Drawing.Size(70, 21);
          this.firstFilterTextBox.TabIndex = 4;
          // 
          // filterButton
          // 
          this.filterButton.Location = new System.Drawing.Point(418, 8);
          this.filterButton.Margin = new System.Windows.Forms.Padding(2);
          this.filterButton.Name = "filterButton";
          this.filterButton.Size = new System.Drawing.Size(104, 33);
          this.filterButton.TabIndex = 6;
          this.filterButton.Text = "filterButton";
          this.filterButton.UseVisualStyleBackColor = true;
          this.filterButton.Click += new System.EventHandler(this.filterButton_Click);
          // 
          // tasksGrid
          // 
          this.tasksGrid.AllowUserToAddRows = false;
          this.tasksGrid.AllowUserToDeleteRows = false;
          this.tasksGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
          this.tasksGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
          this.tasksGrid.Location = new System.Drawing.Point(3, 45);
          this.tasksGrid.Margin = new System.Windows.Forms.Padding(2);
          this.tasksGrid.Name = "tasksGrid";
          this.tasksGrid.ReadOnly = true;
          this.tasksGrid.RowTemplate.Height = 27;
          this.tasksGrid.Size = new System.Drawing.Size(737, 331);
          this.tasksGrid.TabIndex = 7;
          this.tasksGrid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.tasksGrid_CellMouseDoubleClick);
          // 
          // tabControl
          // 
          this.tabControl.Controls.Add(this.tasksTabPage);
          this.tabControl.Controls.Add(this.taskActionsTabPage);
          this.tabControl.Controls.Add(this.taskEditTabPage);
          this.tabControl.Controls.Add(this.runTabPage);
          this.tabControl.Controls.Add(this.loadTabPage);
          this.tabControl.Controls.Add(this.toolsTabPage);
          this.tabControl.Controls.Add(this.projectTabPage);
          this.tabControl.Controls.Add(this.deleteTabPage);
          this.tabControl.Controls.Add(this.lookupTabPage);
          this.tabControl.Dock = System.Windows.Forms.DockStyle.Top;
          this.tabControl.Location = new System.Drawing.Point(0, 0);
          this.tabControl.Name = "tabControl";
          this.tabControl.SelectedIndex = 0;
          this.tabControl.Size = new System.Drawing.Size(751, 405);
          this.tabControl.TabIndex = 8;
          // 
          // tasksTabPage
          // 
          this.tasksTabPage.Controls.Add(this.filterComboBox);
          this.tasksTabPage.Controls.Add(this.extraFilterButton);
          this.tasksTabPage.Controls.Add(this.secondFilterTextBox);
          this.tasksTabPage.Controls.Add(this.secondFilterLabel);
          this.tasksTabPage.Controls.Add(this.tasksGrid);
          this.tasksTabPage.Controls.Add(this.filterButton);
          this.tasksTabPage.Controls.Add(this.firstFilterLabel);
          this.tasksTabPage.Controls.Add(this.firstFilterTextBox);
          this.tasksTabPage.Location = new System.Drawing.Point(4, 22);
          this.tasksTabPage.Name = "tasksTabPage";
          this.tasksTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.tasksTabPage.Size = new System.Drawing.Size(743, 379);
          this.tasksTabPage.TabIndex = 0;
          this.tasksTabPage.Text = "tasksTabPage";
          this.tasksTabPage.UseVisualStyleBackColor = true;
          // 
          // filterComboBox
          // 
          this.filterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.filterComboBox.FormattingEnabled = true;
          this.filterComboBox.Items.AddRange(new object[] {
            "Item1",
            "Item2",
            "Item3",
            "Item4",
            "Item5",
            "Item6",
            "Item7"});
          this.filterComboBox.Location = new System.Drawing.Point(220, 14);
          this.filterComboBox.Name = "filterComboBox";
          this.filterComboBox.Size = new System.Drawing.Size(121, 20);
          this.filterComboBox.TabIndex = 11;
          // 
          // extraFilterButton
          // 
          this.extraFilterButton.Location = new System.Drawing.Point(527, 8);
          this.extraFilterButton.Name = "extraFilterButton";
          this.extraFilterButton.Size = new System.Drawing.Size(87, 33);
          this.extraFilterButton.TabIndex = 10;
          this.extraFilterButton.Text = "extraFilterButton";
          this.extraFilterButton.UseVisualStyleBackColor = true;
          this.extraFilterButton.Click += new System.EventHandler(this.extraFilterButton_Click);
          // 
          // secondFilterTextBox
          // 
          this.secondFilterTextBox.Location = new System.Drawing.Point(144, 14);
          this.secondFilterTextBox.Name = "secondFilterTextBox";
          this.secondFilterTextBox.Size = new System.Drawing.Size(70, 21);
          this.secondFilterTextBox.TabIndex = 9;
          // 
          // secondFilterLabel
          // 
          this.secondFilterLabel.AutoSize = true;
          this.secondFilterLabel.Location = new System.Drawing.Point(115, 18);
          this.secondFilterLabel.Name = "secondFilterLabel";
          this.secondFilterLabel.Size = new System.Drawing.Size(23, 12);
          this.secondFilterLabel.TabIndex = 8;
          this.secondFilterLabel.Text = "secondFilterLabel";
          // 
          // taskActionsTabPage
          // 
          this.taskActionsTabPage.Controls.Add(this.saveButton);
          this.taskActionsTabPage.Controls.Add(this.taskButton8);
          this.taskActionsTabPage.Controls.Add(this.taskButton7);
          this.taskActionsTabPage.Controls.Add(this.taskButton6);
          this.taskActionsTabPage.Controls.Add(this.allTasksButton);
          this.taskActionsTabPage.Controls.Add(this.taskButton4);
          this.taskActionsTabPage.Controls.Add(this.printTaskButton);
          this.taskActionsTabPage.Controls.Add(this.addDependencyButton);
          this.taskActionsTabPage.Controls.Add(this.taskButton5);
          this.taskActionsTabPage.Location = new System.Drawing.Point(4, 22);
          this.taskActionsTabPage.Name = "taskActionsTabPage";
          this.taskActionsTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.taskActionsTabPage.Size = new System.Drawing.Size(743, 379);
          this.taskActionsTabPage.TabIndex = 1;
          this.taskActionsTabPage.Text = "taskActionsTabPage";
          this.taskActionsTabPage.UseVisualStyleBackColor = true;
          // 
          // taskButton8
          // 
          this.taskButton8.Location = new System.Drawing.Point(8, 297);
          this.taskButton8.Name = "taskButton8";
          this.taskButton8.Size = new System.Drawing.Size(149, 42);
          this.taskButton8.TabIndex = 5;
          this.taskButton8.Text = "taskButton8";
          this.taskButton8.UseVisualStyleBackColor = true;
          this.taskButton8.Click += new System.EventHandler(this.taskButton8_Click);
          // 
          // taskButton7
          // 
          this.taskButton7.Location = new System.Drawing.Point(8, 254);
          this.taskButton7.Name = "taskButton7";
          this.taskButton7.Size = new System.Drawing.Size(126, 37);
          this.taskButton7.TabIndex = 4;
          this.taskButton7.Text = "taskButton7";
          this.taskButton7.UseVisualStyleBackColor = true;
          this.taskButton7.Click += new System.EventHandler(this.taskButton7_Click);
          // 
          // taskButton6
          // 
          this.taskButton6.Location = new System.Drawing.Point(8, 211);
          this.taskButton6.Name = "taskButton6";
          this.taskButton6.Size = new System.Drawing.Size(129, 37);
          this.taskButton6.TabIndex = 3;
          this.taskButton6.Text = "taskButton6";
          this.taskButton6.UseVisualStyleBackColor = true;
          this.taskButton6.Click += new System.EventHandler(this.taskButton6_Click);
          // 
          // taskEditTabPage
          // 
          this.taskEditTabPage.Controls.Add(this.statusButton);
          this.taskEditTabPage.Controls.Add(this.sideTextBox);
          this.taskEditTabPage.Controls.Add(this.sideButton);
          this.taskEditTabPage.Controls.Add(this.editButton2);
          this.taskEditTabPage.Controls.Add(this.editButton1);
          this.taskEditTabPage.Controls.Add(this.fifthTextBox);
          this.taskEditTabPage.Controls.Add(this.fifthLabel);
          this.taskEditTabPage.Controls.Add(this.nameTextBox);
          this.taskEditTabPage.Controls.Add(this.nameLabel);
          this.taskEditTabPage.Controls.Add(this.thirdTextBox);
          this.taskEditTabPage.Controls.Add(this.thirdLabel);
          this.taskEditTabPage.Controls.Add(this.fourthTextBox);
          this.taskEditTabPage.Controls.Add(this.fourthLabel);
          this.taskEditTabPage.Controls.Add(this.firstTextBox);
          this.taskEditTabPage.Controls.Add(this.firstLabel);
          this.taskEditTabPage.Location = new System.Drawing.Point(4, 22);
          this.taskEditTabPage.Name = "taskEditTabPage";
          this.taskEditTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.taskEditTabPage.Size = new System.Drawing.Size(743, 379);
          this.taskEditTabPage.TabIndex = 8;
          this.taskEditTabPage.Text = "taskEditTabPage";
          this.taskEditTabPage.UseVisualStyleBackColor = true;
          // 
          // statusButton
          // 
          this.statusButton.BackColor = System.Drawing.SystemColors.ActiveCaption;
          this.statusButton.Location = new System.Drawing.Point(497, 18);
          this.statusButton.Name = "statusButton";
          this.statusButton.Size = new System.Drawing.Size(203, 53);
          this.statusButton.TabIndex = 14;
          this.statusButton.Text = "statusButton";
          this.statusButton.UseVisualStyleBackColor = false;
          this.statusButton.Click += new System.EventHandler(this.statusButton_Click);
          // 
          // sideTextBox
          // 
          this.sideTextBox.Location = new System.Drawing.Point(497, 143);
          this.sideTextBox.Name = "sideTextBox";
          this.sideTextBox.Size = new System.Drawing.Size(203, 21);
          this.sideTextBox.TabIndex = 13;
          // 
          // sideButton
          // 
          this.sideButton.Location = new System.Drawing.Point(497, 183);
          this.sideButton.Name = "sideButton";
          this.sideButton.Size = new System.Drawing.Size(189, 58);
          this.sideButton.TabIndex = 12;
          this.sideButton.Text = "sideButton";
          this.sideButton.UseVisualStyleBackColor = true;
          this.sideButton.Click += new System.EventHandler(this.sideButton_Click);
          // 
          // editButton2
          // 
          this.editButton2.Location = new System.Drawing.Point(179, 300);
          this.editButton2.Name = "editButton2";
          this.editButton2.Size = new System.Drawing.Size(182, 33);
          this.editButton2.TabIndex = 11;
          this.editButton2.Text = "editButton2";
          this.editButton2.UseVisualStyleBackColor = true;
          this.editButton2.Click += new System.EventHandler(this.editButton2_Click);
          // 
          // editButton1
          // 
          this.editButton1.Location = new System.Drawing.Point(73, 300);
          this.editButton1.Name = "editButton1";
          this.editButton1.Size = new System.Drawing.Size(85, 34);
          this.editButton1.TabIndex = 10;
          this.editButton1.Text = "editButton1";
          this.editButton1.UseVisualStyleBackColor = true;
          this.editButton1.Click += new System.EventHandler(this.editButton1_Click);
          // 
          // fifthTextBox
          // 
          this.fifthTextBox.Location = new System.Drawing.Point(73, 183);
          this.fifthTextBox.Multiline = true;
          this.fifthTextBox.Name = "fifthTextBox";
          this.fifthTextBox.Size = new System.Drawing.Size(288, 95);
          this.fifthTextBox.TabIndex = 9;
          // 
          // fifthLabel
          // 
          this.fifthLabel.AutoSize = true;
          this.fifthLabel.Location = new System.Drawing.Point(8, 186);
          this.fifthLabel.Name = "fifthLabel";
          this.fifthLabel.Size = new System.Drawing.Size(29, 12);
          this.fifthLabel.TabIndex = 8;
          this.fifthLabel.Text = "fifthLabel";
          // 
          // nameTextBox
          // 
          this.nameTextBox.Location = new System.Drawing.Point(73, 56);
          this.nameTextBox.Name = "nameTextBox";
          this.nameTextBox.Size = new System.Drawing.Size(236, 21);
          this.nameTextBox.TabIndex = 7;
          // 
          // nameLabel
          // 
          this.nameLabel.AutoSize = true;
          this.nameLabel.Location = new System.Drawing.Point(8, 59);
          this.nameLabel.Name = "nameLabel";
          this.nameLabel.Size = new System.Drawing.Size(29, 12);
          this.nameLabel.TabIndex = 6;
          this.nameLabel.Text = "Имя:";
          // 
          // thirdTextBox
          // 
          this.thirdTextBox.Location = new System.Drawing.Point(73, 100);
          this.thirdTextBox.Name = "thirdTextBox";
          this.thirdTextBox.Size = new System.Drawing.Size(236, 21);
          this.thirdTextBox.TabIndex = 5;
          // 
          // thirdLabel
          // 
          this.thirdLabel.AutoSize = true;
          this.thirdLabel.Location = new System.Drawing.Point(8, 103);
          this.thirdLabel.Name = "thirdLabel";
          this.thirdLabel.Size = new System.Drawing.Size(35, 12);
          this.thirdLabel.TabIndex = 4;
          this.thirdLabel.Text = "thirdLabel";
          // 
          // fourthTextBox
          // 
          this.fourthTextBox.Location = new System.Drawing.Point(73, 144);
          this.fourthTextBox.Name = "fourthTextBox";
          this.fourthTextBox.Size = new System.Drawing.Size(236, 21);
          this.fourthTextBox.TabIndex = 3;
          // 
          // fourthLabel
          // 
          this.fourthLabel.AutoSize = true;
          this.fourthLabel.Location = new System.Drawing.Point(8, 147);
          this.fourthLabel.Name = "fourthLabel";
          this.fourthLabel.Size = new System.Drawing.Size(47, 12);
          this.fourthLabel.TabIndex = 2;
          this.fourthLabel.Text = "fourthLabel";
          // 
          // firstTextBox
          // 
          this.firstTextBox.Location = new System.Drawing.Point(73, 15);
          this.firstTextBox.Name = "firstTextBox";
          this.firstTextBox.Size = new System.Drawing.Size(236, 21);
          this.firstTextBox.TabIndex = 1;
          // 
          // firstLabel
          // 
          this.firstLabel.AutoSize = true;
          this.firstLabel.Location = new System.Drawing.Point(8, 18);
          this.firstLabel.Name = "firstLabel";
          this.firstLabel.Size = new System.Drawing.Size(59, 12);
          this.firstLabel.TabIndex = 0;
          this.firstLabel.Text = "firstLabel";
          // 
          // runTabPage
          // 
          this.runTabPage.Controls.Add(this.runButton);
          this.runTabPage.Location = new System.Drawing.Point(4, 22);
          this.runTabPage.Name = "runTabPage";
          this.runTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.runTabPage.Size = new System.Drawing.Size(743, 379);
          this.runTabPage.TabIndex = 2;
          this.runTabPage.Text = "runTabPage";
          this.runTabPage.UseVisualStyleBackColor = true;
          // 
          // runButton
          // 
          this.runButton.Location = new System.Drawing.Point(6, 6);
          this.runButton.Name = "runButton";
          this.runButton.Size = new System.Drawing.Size(75, 23);
          this.runButton.TabIndex = 0;
          this.runButton.Text = "runButton";
          this.runButton.UseVisualStyleBackColor = true;
          this.runButton.Click += new System.EventHandler(this.runButton_Click);
          // 
          // loadTabPage
          // 
          this.loadTabPage.Controls.Add(this.loadButton);
          this.loadTabPage.Location = new System.Drawing.Point(4, 22);
          this.loadTabPage.Name = "loadTabPage";
          this.loadTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.loadTabPage.Size = new System.Drawing.Size(743, 379);
          this.loadTabPage.TabIndex = 3;
          this.loadTabPage.Text = "loadTabPage";
          this.loadTabPage.UseVisualStyleBackColor = true;
          // 
          // loadButton
          // 
          this.loadButton.Location = new System.Drawing.Point(6, 6);
          this.loadButton.Name = "loadButton";
          this.loadButton.Size = new System.Drawing.Size(75, 23);
          this.loadButton.TabIndex = 0;
          this.loadButton.Text = "Загрузить";
          this.loadButton.UseVisualStyleBackColor = true;
          this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
          // 
          // toolsTabPage
          // 
          this.toolsTabPage.Controls.Add(this.toolButton1);
          this.toolsTabPage.Controls.Add(this.toolButton2);
          this.toolsTabPage.Location = new System.Drawing.Point(4, 22);
          this.toolsTabPage.Name = "toolsTabPage";
          this.toolsTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.toolsTabPage.Size = new System.Drawing.Size(743, 379);
          this.toolsTabPage.TabIndex = 4;
          this.toolsTabPage.Text = "tabControl";
          this.toolsTabPage.UseVisualStyleBackColor = true;
          // 
          // toolButton1
          // 
          this.toolButton1.Location = new System.Drawing.Point(174, 6);
          this.toolButton1.Name = "toolButton1";
          this.toolButton1.Size = new System.Drawing.Size(154, 23);
          this.toolButton1.TabIndex = 0;
          this.toolButton1.Text = "toolButton1";
          this.toolButton1.UseVisualStyleBackColor = true;
          this.toolButton1.Click += new System.EventHandler(this.toolButton1_Click);
          // 
          // toolButton2
          // 
          this.toolButton2.Location = new System.Drawing.Point(6, 6);
          this.toolButton2.Name = "toolButton2";
          this.toolButton2.Size = new System.Drawing.Size(146, 23);
          this.toolButton2.TabIndex = 0;
          this.toolButton2.Text = "toolButton2";
          this.toolButton2.UseVisualStyleBackColor = true;
          this.toolButton2.Click += new System.EventHandler(this.toolButton2_Click);
          // 
          // projectTabPage
          // 
          this.projectTabPage.Controls.Add(this.projectListView);
          this.projectTabPage.Controls.Add(this.projectTextBox);
          this.projectTabPage.Controls.Add(this.projectLabel);
          this.projectTabPage.Controls.Add(this.projectButton);
          this.projectTabPage.Controls.Add(this.clientTextBox);
          this.projectTabPage.Controls.Add(this.clientLabel);
          this.projectTabPage.Location = new System.Drawing.Point(4, 22);
          this.projectTabPage.Name = "projectTabPage";
          this.projectTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.projectTabPage.Size = new System.Drawing.Size(743, 379);
          this.projectTabPage.TabIndex = 5;
          this.projectTabPage.Text = "projectTabPage";
          this.projectTabPage.UseVisualStyleBackColor = true;
          // 
          // projectListView
          // 
          this.projectListView.HideSelection = false;
          this.projectListView.Location = new System.Drawing.Point(10, 33);
          this.projectListView.Name = "projectListView";
          this.projectListView.Size = new System.Drawing.Size(725, 340);
          this.projectListView.TabIndex = 6;
          this.projectListView.UseCompatibleStateImageBehavior = false;
          this.projectListView.View = System.Windows.Forms.View.Details;
          // 
          // projectTextBox
          // 
          this.projectTextBox.Location = new System.Drawing.Point(281, 6);
          this.projectTextBox.Name = "projectTextBox";
          this.projectTextBox.Size = new System.Drawing.Size(190, 21);
          this.projectTextBox.TabIndex = 4;
          // 
          // projectLabel
          // 
          this.projectLabel.AutoSize = true;
          this.projectLabel.Location = new System.Drawing.Point(234, 9);
          this.projectLabel.Name = "projectLabel";
          this.projectLabel.Size = new System.Drawing.Size(41, 12);
          this.projectLabel.TabIndex = 3;
          this.projectLabel.Text = "Проект";
          // 
          // projectButton
          // 
          this.projectButton.Location = new System.Drawing.Point(636, 4);
          this.projectButton.Name = "projectButton";
          this.projectButton.Size = new System.Drawing.Size(99, 23);
          this.projectButton.TabIndex = 2;
          this.projectButton.Text = "projectButton";
          this.projectButton.UseVisualStyleBackColor = true;
          this.projectButton.Click += new System.EventHandler(this.projectButton_Click);
          // 
          // clientTextBox
          // 
          this.clientTextBox.Location = new System.Drawing.Point(55, 6);
          this.clientTextBox.Name = "clientTextBox";
          this.clientTextBox.Size = new System.Drawing.Size(151, 21);
          this.clientTextBox.TabIndex = 1;
          // 
          // clientLabel
          // 
          this.clientLabel.AutoSize = true;
          this.clientLabel.Location = new System.Drawing.Point(8, 9);
          this.clientLabel.Name = "clientLabel";
          this.clientLabel.Size = new System.Drawing.Size(41, 12);
          this.clientLabel.TabIndex = 0;
          this.clientLabel.Text = "Клиент";
          // 
          // deleteTabPage
          // 
          this.deleteTabPage.Controls.Add(this.deleteButton);
          this.deleteTabPage.Location = new System.Drawing.Point(4, 22);
          this.deleteTabPage.Name = "deleteTabPage";
          this.deleteTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.deleteTabPage.Size = new System.Drawing.Size(743, 379);
          this.deleteTabPage.TabIndex = 6;
          this.deleteTabPage.Text = "deleteTabPage";
          this.deleteTabPage.UseVisualStyleBackColor = true;
          // 
          // deleteButton
          // 
          this.deleteButton.Location = new System.Drawing.Point(8, 6);
          this.deleteButton.Name = "deleteButton";
          this.deleteButton.Size = new System.Drawing.Size(75, 23);
          this.deleteButton.TabIndex = 0;
          this.deleteButton.Text = "Удалить";
          this.deleteButton.UseVisualStyleBackColor = true;
          this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
          // 
          // lookupTabPage
          // 
          this.lookupTabPage.Controls.Add(this.lookupButton);
          this.lookupTabPage.Controls.Add(this.lookupTextBox);
          this.lookupTabPage.Location = new System.Drawing.Point(4, 22);
          this.lookupTabPage.Name = "lookupTabPage";
          this.lookupTabPage.Padding = new System.Windows.Forms.Padding(3);
          this.lookupTabPage.Size = new System.Drawing.Size(743, 379);
          this.lookupTabPage.TabIndex = 7;
          this.lookupTabPage.Text = "lookupTabPage";
          this.lookupTabPage.UseVisualStyleBackColor = true;
          // 
          // lookupButton
          // 
          this.lookupButton.Location = new System.Drawing.Point(114, 6);
          this.lookupButton.Name = "lookupButton";
          this.lookupButton.Size = new System.Drawing.Size(75, 23);
          this.lookupButton.TabIndex = 1;
          this.lookupButton.Text = "lookupButton";
          this.lookupButton.UseVisualStyleBackColor = true;
          this.lookupButton.Click += new System.EventHandler(this.lookupButton_Click);
          // 
          // lookupTextBox
          // 
          this.lookupTextBox.Location = new System.Drawing.Point(8, 6);
          this.lookupTextBox.Name = "lookupTextBox";
          this.lookupTextBox.Size = new System.Drawing.Size(100, 21);
          this.lookupTextBox.TabIndex = 0;
          // 
          // outputTextBox
          // 
          this.outputTextBox.Location = new System.Drawing.Point(0, 405);
          this.outputTextBox.Multiline = true;
          this.outputTextBox.Name = "outputTextBox";
          this.outputTextBox.Size = new System.Drawing.Size(719, 190);
          this.outputTextBox.TabIndex = 9;
          // 
          // contextMenu
          // 
          this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3,
            this.menuItem4,
            this.menuItem5,
            this.menuItem6,
            this.menuItem7,
            this.menuItem8,
            this.menuItem9});
          this.contextMenu.Name = "contextMenu";
          this.contextMenu.Size = new System.Drawing.Size(257, 202);
          // 
          // menuItem1
          // 
          this.menuItem1.Name = "menuItem1";
          this.menuItem1.Size = new System.Drawing.Size(256, 22);
          this.menuItem1.Text = "menuItem1";
          this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
          // 
          // menuItem2
          // 
          this.menuItem2.Name = "menuItem2";
          this.menuItem2.Size = new System.Drawing.Size(256, 22);
          this.menuItem2.Text = "menuItem2";
          this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
          // 
          // menuItem3
          // 
          this.menuItem3.Name = "menuItem3";
          this.menuItem3.Size = new System.Drawing.Size(256, 22);
          this.menuItem3.Text = "menuItem3";
          this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
          // 
          // menuItem4
          // 
          this.menuItem4.Name = "menuItem4";
          this.menuItem4.Size = new System.Drawing.Size(256, 22);
          this.menuItem4.Text = "menuItem4";
          this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
          // 
          // menuItem5
          // 
          this.menuItem5.Name = "menuItem5";
          this.menuItem5.Size = new System.Drawing.Size(256, 22);
          this.menuItem5.Text = "menuItem5";
          this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
          // 
          // menuItem6
          // 
          this.menuItem6.Name = "menuItem6";
          this.menuItem6.Size = new System.Drawing.Size(256, 22);
          this.menuItem6.Text = "menuItem6";
          this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
          // 
          // menuItem7
          // 
          this.menuItem7.Name = "menuItem7";
          this.menuItem7.Size = new System.Drawing.Size(256, 22);
          this.menuItem7.Text = "menuItem7";
          this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
          // 
          // menuItem8
          // 
          this.menuItem8.Name = "menuItem8";
          this.menuItem8.Size = new System.Drawing.Size(256, 22);
          this.menuItem8.Text = "menuItem8";
          this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
          // 
          // menuItem9
          // 
          this.menuItem9.Name = "menuItem9";
          this.menuItem9.Size = new System.Drawing.Size(256, 22);
          this.menuItem9.Text = "menuItem9";
          this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
          // 
          // openFileDialog
          // 
          this.openFileDialog.FileName = "openFileDialog1";
          // 
          // saveButton
          // 
          this.saveButton.Location = new System.Drawing.Point(149, 12);
          this.saveButton.Name = "saveButton";
          this.saveButton.Size = new System.Drawing.Size(122, 30);
          this.saveButton.TabIndex = 6;
          this.saveButton.Text = "Сохранить";
          this.saveButton.UseVisualStyleBackColor = true;
          this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
          // 
          // CacheTest
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(751, 595);
          this.Controls.Add(this.outputTextBox);
          this.Controls.Add(this.tabControl);
          this.Margin = new System.Windows.Forms.Padding(2);
          this.Name = "CacheTest";
          this.Text = "CacheTest";
          this.Load += new System.EventHandler(this.CacheTest_Load);
          ((System.ComponentModel.ISupportInitialize)(this.tasksGrid)).EndInit();
          this.tabControl.ResumeLayout(false);
          this.tasksTabPage.ResumeLayout(false);
          this.tasksTabPage.PerformLayout();
          this.taskActionsTabPage.ResumeLayout(false);
          this.taskEditTabPage.ResumeLayout(false);
          this.taskEditTabPage.PerformLayout();
          this.runTabPage.ResumeLayout(false);
          this.loadTabPage.ResumeLayout(false);
          this.toolsTabPage.ResumeLayout(false);
          this.projectTabPage.ResumeLayout(false);
          this.projectTabPage.PerformLayout();
          this.deleteTabPage.ResumeLayout(false);
          this.lookupTabPage.ResumeLayout(false);
          this.lookupTabPage.PerformLayout();
          this.contextMenu.ResumeLayout(false);
          this.ResumeLayout(false);
          this.PerformLayout();

        }
    }
}
