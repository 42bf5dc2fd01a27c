namespace WelleMex
{
    partial class OptionsScreen
    {
        System.Windows.Forms.GroupBox groupBox2;
        System.Windows.Forms.GroupBox groupBox1;
        System.Windows.Forms.Label ZoomTileLabel;
        System.Windows.Forms.Label VertTileLabel;
        System.Windows.Forms.GroupBox TrailsGroupBox;
        System.Windows.Forms.GroupBox ImageGroupBox;
        public System.Windows.Forms.RadioButton DotTrailsRadioButton;
        public System.Windows.Forms.RadioButton LineTrailsRadioButton;
        public System.Windows.Forms.RadioButton useCacheRadio;
        public System.Windows.Forms.RadioButton fetchImageryRadio;
        public System.Windows.Forms.RadioButton noImageryRadio;
        public System.Windows.Forms.CheckBox AlwaysViewROVCheckbox;
        public System.Windows.Forms.RadioButton UseDDMRadioButton;
        public System.Windows.Forms.RadioButton UseDDRadioButton;
        public System.Windows.Forms.CheckBox DecorateOrangePolygonsCheckbox;
        public System.Windows.Forms.CheckBox DecorateBluePolygonsCheckbox;
        public System.Windows.Forms.CheckBox DecorateWhitePolygonsCheckbox;
        public System.Windows.Forms.CheckBox DecorateBlackPolygonsCheckbox;
        public System.Windows.Forms.CheckBox DecorateWaypointsCheckbox;
        public System.Windows.Forms.CheckBox DecorateLatLongGridCheckbox;
        public System.Windows.Forms.CheckBox DecorateKnownPointsCheckbox;
        public System.Windows.Forms.Label HorTileLabel;
        public System.Windows.Forms.NumericUpDown ZoomTiles;
        public System.Windows.Forms.NumericUpDown HorTiles;
        public System.Windows.Forms.NumericUpDown VertTiles;
        public System.Windows.Forms.RadioButton NoTrailsRadioButton;
        System.Windows.Forms.Button CacheButton;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.AlwaysViewROVCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.UseDDMRadioButton = new System.Windows.Forms.RadioButton();
            this.UseDDRadioButton = new System.Windows.Forms.RadioButton();
            this.DecorateOrangePolygonsCheckbox = new System.Windows.Forms.CheckBox();
            this.DecorateBluePolygonsCheckbox = new System.Windows.Forms.CheckBox();
            this.DecorateWhitePolygonsCheckbox = new System.Windows.Forms.CheckBox();
            this.DecorateBlackPolygonsCheckbox = new System.Windows.Forms.CheckBox();
            this.DecorateWaypointsCheckbox = new System.Windows.Forms.CheckBox();
            this.DecorateLatLongGridCheckbox = new System.Windows.Forms.CheckBox();
            this.DecorateKnownPointsCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.HorTileLabel = new System.Windows.Forms.Label();
            this.ZoomTileLabel = new System.Windows.Forms.Label();
            this.VertTileLabel = new System.Windows.Forms.Label();
            this.ZoomTiles = new System.Windows.Forms.NumericUpDown();
            this.HorTiles = new System.Windows.Forms.NumericUpDown();
            this.VertTiles = new System.Windows.Forms.NumericUpDown();
            this.TrailsGroupBox = new System.Windows.Forms.GroupBox();
            this.NoTrailsRadioButton = new System.Windows.Forms.RadioButton();
            this.DotTrailsRadioButton = new System.Windows.Forms.RadioButton();
            this.LineTrailsRadioButton = new System.Windows.Forms.RadioButton();
            this.ImageGroupBox = new System.Windows.Forms.GroupBox();
            this.useCacheRadio = new System.Windows.Forms.RadioButton();
            this.fetchImageryRadio = new System.Windows.Forms.RadioButton();
            this.noImageryRadio = new System.Windows.Forms.RadioButton();
            this.CacheButton = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ZoomTiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HorTiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VertTiles)).BeginInit();
            this.TrailsGroupBox.SuspendLayout();
            this.ImageGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // AlwaysViewROVCheckbox
            // 
            this.AlwaysViewROVCheckbox.AutoSize = true;
            this.AlwaysViewROVCheckbox.Checked = true;
            this.AlwaysViewROVCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AlwaysViewROVCheckbox.Location = new System.Drawing.Point(198, 270);
            this.AlwaysViewROVCheckbox.Name = "AlwaysViewROVCheckbox";
            this.AlwaysViewROVCheckbox.Size = new System.Drawing.Size(148, 17);
            this.AlwaysViewROVCheckbox.TabIndex = 27;
            this.AlwaysViewROVCheckbox.Text = "Always keep ROV in view";
            this.AlwaysViewROVCheckbox.UseVisualStyleBackColor = true;
            this.AlwaysViewROVCheckbox.CheckedChanged += this.OptionChange;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.UseDDMRadioButton);
            this.groupBox2.Controls.Add(this.UseDDRadioButton);
            this.groupBox2.Controls.Add(this.DecorateOrangePolygonsCheckbox);
            this.groupBox2.Controls.Add(this.DecorateBluePolygonsCheckbox);
            this.groupBox2.Controls.Add(this.DecorateWhitePolygonsCheckbox);
            this.groupBox2.Controls.Add(this.DecorateBlackPolygonsCheckbox);
            this.groupBox2.Controls.Add(this.DecorateWaypointsCheckbox);
            this.groupBox2.Controls.Add(this.DecorateLatLongGridCheckbox);
            this.groupBox2.Controls.Add(this.DecorateKnownPointsCheckbox);
            this.groupBox2.Location = new System.Drawing.Point(189, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(183, 250);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Decorations";
            // 
            // UseDDMRadioButton
            // 
            this.UseDDMRadioButton.AutoSize = true;
            this.UseDDMRadioButton.Location = new System.Drawing.Point(6, 212);
            this.UseDDMRadioButton.Name = "UseDDMRadioButton";
            this.UseDDMRadioButton.Size = new System.Drawing.Size(104, 17);
            this.UseDDMRadioButton.TabIndex = 32;
            this.UseDDMRadioButton.Text = "Use DDM format";
            this.UseDDMRadioButton.UseVisualStyleBackColor = true;
            this.UseDDMRadioButton.CheckedChanged += this.OptionChange;
            // 
            // UseDDRadioButton
            // 
            this.UseDDRadioButton.AutoSize = true;
            this.UseDDRadioButton.Checked = true;
            this.UseDDRadioButton.Location = new System.Drawing.Point(6, 189);
            this.UseDDRadioButton.Name = "UseDDRadioButton";
            this.UseDDRadioButton.Size = new System.Drawing.Size(95, 17);
            this.UseDDRadioButton.TabIndex = 31;
            this.UseDDRadioButton.TabStop = true;
            this.UseDDRadioButton.Text = "Use DD format";
            this.UseDDRadioButton.UseVisualStyleBackColor = true;
            this.UseDDRadioButton.CheckedChanged += this.OptionChange;
            // 
            // DecorateOrangePolygonsCheckbox
            // 
            this.DecorateOrangePolygonsCheckbox.AutoSize = true;
            this.DecorateOrangePolygonsCheckbox.Checked = true;
            this.DecorateOrangePolygonsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DecorateOrangePolygonsCheckbox.Location = new System.Drawing.Point(6, 157);
            this.DecorateOrangePolygonsCheckbox.Name = "DecorateOrangePolygonsCheckbox";
            this.DecorateOrangePolygonsCheckbox.Size = new System.Drawing.Size(107, 17);
            this.DecorateOrangePolygonsCheckbox.TabIndex = 30;
            this.DecorateOrangePolygonsCheckbox.Text = "Orange Polygons";
            this.DecorateOrangePolygonsCheckbox.UseVisualStyleBackColor = true;
            this.DecorateOrangePolygonsCheckbox.CheckedChanged += this.OptionChange;
            // 
            // DecorateBluePolygonsCheckbox
            // 
            this.DecorateBluePolygonsCheckbox.AutoSize = true;
            this.DecorateBluePolygonsCheckbox.Checked = true;
            this.DecorateBluePolygonsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DecorateBluePolygonsCheckbox.Location = new System.Drawing.Point(6, 134);
            this.DecorateBluePolygonsCheckbox.Name = "DecorateBluePolygonsCheckbox";
            this.DecorateBluePolygonsCheckbox.Size = new System.Drawing.Size(93, 17);
            this.DecorateBluePolygonsCheckbox.TabIndex = 29;
            this.DecorateBluePolygonsCheckbox.Text = "Blue Polygons";
            this.DecorateBluePolygonsCheckbox.UseVisualStyleBackColor = true;
            this.DecorateBluePolygonsCheckbox.CheckedChanged += this.OptionChange;
            // 
            // DecorateWhitePolygonsCheckbox
            // 
            this.DecorateWhitePolygonsCheckbox.AutoSize = true;
            this.DecorateWhitePolygonsCheckbox.Checked = true;
            this.DecorateWhitePolygonsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DecorateWhitePolygonsCheckbox.Location = new System.Drawing.Point(6, 111);
            this.DecorateWhitePolygonsCheckbox.Name = "DecorateWhitePolygonsCheckbox";
            this.DecorateWhitePolygonsCheckbox.Size = new System.Drawing.Size(100, 17);
            this.DecorateWhitePolygonsCheckbox.TabIndex = 28;
            this.DecorateWhitePolygonsCheckbox.Text = "White Polygons";
            this.DecorateWhitePolygonsCheckbox.UseVisualStyleBackColor = true;
            this.DecorateWhitePolygonsCheckbox.CheckedChanged += this.OptionChange;
            // 
            // DecorateBlackPolygonsCheckbox
            // 
            this.DecorateBlackPolygonsCheckbox.AutoSize = true;
            this.DecorateBlackPolygonsCheckbox.Checked = true;
            this.DecorateBlackPolygonsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DecorateBlackPolygonsCheckbox.Location = new System.Drawing.Point(6, 88);
            this.DecorateBlackPolygonsCheckbox.Name = "DecorateBlackPolygonsCheckbox";
            this.DecorateBlackPolygonsCheckbox.Size = new System.Drawing.Size(99, 17);
            this.DecorateBlackPolygonsCheckbox.TabIndex = 27;
            this.DecorateBlackPolygonsCheckbox.Text = "Black Polygons";
            this.DecorateBlackPolygonsCheckbox.UseVisualStyleBackColor = true;
            this.DecorateBlackPolygonsCheckbox.CheckedChanged += this.OptionChange;
            // 
            // DecorateWaypointsCheckbox
            // 
            this.DecorateWaypointsCheckbox.AutoSize = true;
            this.DecorateWaypointsCheckbox.Checked = true;
            this.DecorateWaypointsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DecorateWaypointsCheckbox.Location = new System.Drawing.Point(6, 65);
            this.DecorateWaypointsCheckbox.Name = "DecorateWaypointsCheckbox";
            this.DecorateWaypointsCheckbox.Size = new System.Drawing.Size(76, 17);
            this.DecorateWaypointsCheckbox.TabIndex = 26;
            this.DecorateWaypointsCheckbox.Text = "Waypoints";
            this.DecorateWaypointsCheckbox.UseVisualStyleBackColor = true;
            this.DecorateWaypointsCheckbox.CheckedChanged += this.OptionChange;
            // 
            // DecorateLatLongGridCheckbox
            // 
            this.DecorateLatLongGridCheckbox.AutoSize = true;
            this.DecorateLatLongGridCheckbox.Checked = true;
            this.DecorateLatLongGridCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DecorateLatLongGridCheckbox.Location = new System.Drawing.Point(6, 42);
            this.DecorateLatLongGridCheckbox.Name = "DecorateLatLongGridCheckbox";
            this.DecorateLatLongGridCheckbox.Size = new System.Drawing.Size(86, 17);
            this.DecorateLatLongGridCheckbox.TabIndex = 25;
            this.DecorateLatLongGridCheckbox.Text = "Lat/Lon Grid";
            this.DecorateLatLongGridCheckbox.UseVisualStyleBackColor = true;
            this.DecorateLatLongGridCheckbox.CheckedChanged += this.OptionChange;
            // 
            // DecorateKnownPointsCheckbox
            // 
            this.DecorateKnownPointsCheckbox.AutoSize = true;
            this.DecorateKnownPointsCheckbox.Checked = true;
            this.DecorateKnownPointsCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DecorateKnownPointsCheckbox.Location = new System.Drawing.Point(6, 20);
            this.DecorateKnownPointsCheckbox.Name = "DecorateKnownPointsCheckbox";
            this.DecorateKnownPointsCheckbox.Size = new System.Drawing.Size(91, 17);
            this.DecorateKnownPointsCheckbox.TabIndex = 24;
            this.DecorateKnownPointsCheckbox.Text = "Known Points";
            this.DecorateKnownPointsCheckbox.UseVisualStyleBackColor = true;
            this.DecorateKnownPointsCheckbox.CheckedChanged += this.OptionChange;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.HorTileLabel);
            this.groupBox1.Controls.Add(this.ZoomTileLabel);
            this.groupBox1.Controls.Add(this.VertTileLabel);
            this.groupBox1.Controls.Add(this.ZoomTiles);
            this.groupBox1.Controls.Add(this.HorTiles);
            this.groupBox1.Controls.Add(this.VertTiles);
            this.groupBox1.Location = new System.Drawing.Point(12, 210);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(164, 113);
            this.groupBox1.TabIndex = 23;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Cache Size/Resolution";
            // 
            // HorTileLabel
            // 
            this.HorTileLabel.AutoSize = true;
            this.HorTileLabel.Location = new System.Drawing.Point(51, 25);
            this.HorTileLabel.Name = "HorTileLabel";
            this.HorTileLabel.Size = new System.Drawing.Size(79, 13);
            this.HorTileLabel.TabIndex = 17;
            this.HorTileLabel.Text = "Horizontal Tiles";
            // 
            // ZoomTileLabel
            // 
            this.ZoomTileLabel.AutoSize = true;
            this.ZoomTileLabel.Location = new System.Drawing.Point(51, 82);
            this.ZoomTileLabel.Name = "ZoomTileLabel";
            this.ZoomTileLabel.Size = new System.Drawing.Size(91, 13);
            this.ZoomTileLabel.TabIndex = 18;
            this.ZoomTileLabel.Text = "Zoom Factor/Res";
            // 
            // VertTileLabel
            // 
            this.VertTileLabel.AutoSize = true;
            this.VertTileLabel.Location = new System.Drawing.Point(51, 54);
            this.VertTileLabel.Name = "VertTileLabel";
            this.VertTileLabel.Size = new System.Drawing.Size(67, 13);
            this.VertTileLabel.TabIndex = 19;
            this.VertTileLabel.Text = "Vertical Tiles";
            // 
            // ZoomTiles
            // 
            this.ZoomTiles.Location = new System.Drawing.Point(6, 78);
            this.ZoomTiles.Maximum = new decimal(new int[] {
            19,
            0,
            0,
            0});
            this.ZoomTiles.Minimum = new decimal(new int[] {
            14,
            0,
            0,
            0});
            this.ZoomTiles.Name = "ZoomTiles";
            this.ZoomTiles.Size = new System.Drawing.Size(42, 20);
            this.ZoomTiles.TabIndex = 16;
            this.ZoomTiles.Value = new decimal(new int[] {
            18,
            0,
            0,
            0});
            this.ZoomTiles.ValueChanged += this.OptionChange;
            // 
            // HorTiles
            // 
            this.HorTiles.Location = new System.Drawing.Point(7, 21);
            this.HorTiles.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.HorTiles.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.HorTiles.Name = "HorTiles";
            this.HorTiles.Size = new System.Drawing.Size(42, 20);
            this.HorTiles.TabIndex = 14;
            this.HorTiles.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.HorTiles.ValueChanged += this.OptionChange;
            // 
            // VertTiles
            // 
            this.VertTiles.Location = new System.Drawing.Point(7, 50);
            this.VertTiles.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.VertTiles.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.VertTiles.Name = "VertTiles";
            this.VertTiles.Size = new System.Drawing.Size(42, 20);
            this.VertTiles.TabIndex = 15;
            this.VertTiles.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.VertTiles.ValueChanged += this.OptionChange;
            // 
            // TrailsGroupBox
            // 
            this.TrailsGroupBox.Controls.Add(this.NoTrailsRadioButton);
            this.TrailsGroupBox.Controls.Add(this.DotTrailsRadioButton);
            this.TrailsGroupBox.Controls.Add(this.LineTrailsRadioButton);
            this.TrailsGroupBox.Location = new System.Drawing.Point(12, 113);
            this.TrailsGroupBox.Name = "TrailsGroupBox";
            this.TrailsGroupBox.Size = new System.Drawing.Size(164, 91);
            this.TrailsGroupBox.TabIndex = 22;
            this.TrailsGroupBox.TabStop = false;
            this.TrailsGroupBox.Text = "Trails Type";
            // 
            // NoTrailsRadioButton
            // 
            this.NoTrailsRadioButton.AutoSize = true;
            this.NoTrailsRadioButton.Location = new System.Drawing.Point(6, 65);
            this.NoTrailsRadioButton.Name = "NoTrailsRadioButton";
            this.NoTrailsRadioButton.Size = new System.Drawing.Size(63, 17);
            this.NoTrailsRadioButton.TabIndex = 2;
            this.NoTrailsRadioButton.Text = "No trails";
            this.NoTrailsRadioButton.UseVisualStyleBackColor = true;
            this.NoTrailsRadioButton.CheckedChanged += this.OptionChange;
            // 
            // DotTrailsRadioButton
            // 
            this.DotTrailsRadioButton.AutoSize = true;
            this.DotTrailsRadioButton.Location = new System.Drawing.Point(6, 42);
            this.DotTrailsRadioButton.Name = "DotTrailsRadioButton";
            this.DotTrailsRadioButton.Size = new System.Drawing.Size(66, 17);
            this.DotTrailsRadioButton.TabIndex = 1;
            this.DotTrailsRadioButton.Text = "Dot trails";
            this.DotTrailsRadioButton.UseVisualStyleBackColor = true;
            this.DotTrailsRadioButton.CheckedChanged += this.OptionChange;
            // 
            // LineTrailsRadioButton
            // 
            this.LineTrailsRadioButton.AutoSize = true;
            this.LineTrailsRadioButton.Checked = true;
            this.LineTrailsRadioButton.Location = new System.Drawing.Point(6, 19);
            this.LineTrailsRadioButton.Name = "LineTrailsRadioButton";
            this.LineTrailsRadioButton.Size = new System.Drawing.Size(69, 17);
            this.LineTrailsRadioButton.TabIndex = 0;
            this.LineTrailsRadioButton.TabStop = true;
            this.LineTrailsRadioButton.Text = "Line trails";
            this.LineTrailsRadioButton.UseVisualStyleBackColor = true;
            this.LineTrailsRadioButton.CheckedChanged += this.OptionChange;
            // 
            // ImageGroupBox
            // 
            this.ImageGroupBox.Controls.Add(this.useCacheRadio);
            this.ImageGroupBox.Controls.Add(this.fetchImageryRadio);
            this.ImageGroupBox.Controls.Add(this.noImageryRadio);
            this.ImageGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ImageGroupBox.Name = "ImageGroupBox";
            this.ImageGroupBox.Size = new System.Drawing.Size(164, 95);
            this.ImageGroupBox.TabIndex = 21;
            this.ImageGroupBox.TabStop = false;
            this.ImageGroupBox.Text = "Map Background";
            // 
            // useCacheRadio
            // 
            this.useCacheRadio.AutoSize = true;
            this.useCacheRadio.Location = new System.Drawing.Point(6, 65);
            this.useCacheRadio.Name = "useCacheRadio";
            this.useCacheRadio.Size = new System.Drawing.Size(78, 17);
            this.useCacheRadio.TabIndex = 13;
            this.useCacheRadio.Text = "Use Cache";
            this.useCacheRadio.UseVisualStyleBackColor = true;
            this.useCacheRadio.CheckedChanged += this.OptionChange;
            // 
            // fetchImageryRadio
            // 
            this.fetchImageryRadio.AutoSize = true;
            this.fetchImageryRadio.Location = new System.Drawing.Point(6, 42);
            this.fetchImageryRadio.Name = "fetchImageryRadio";
            this.fetchImageryRadio.Size = new System.Drawing.Size(92, 17);
            this.fetchImageryRadio.TabIndex = 12;
            this.fetchImageryRadio.Text = "Fetch Satellite";
            this.fetchImageryRadio.UseVisualStyleBackColor = true;
            this.fetchImageryRadio.CheckedChanged += this.OptionChange;
            // 
            // noImageryRadio
            // 
            this.noImageryRadio.AutoSize = true;
            this.noImageryRadio.Checked = true;
            this.noImageryRadio.Location = new System.Drawing.Point(6, 19);
            this.noImageryRadio.Name = "noImageryRadio";
            this.noImageryRadio.Size = new System.Drawing.Size(79, 17);
            this.noImageryRadio.TabIndex = 11;
            this.noImageryRadio.TabStop = true;
            this.noImageryRadio.Text = "No Imagery";
            this.noImageryRadio.UseVisualStyleBackColor = true;
            this.noImageryRadio.CheckedChanged += this.OptionChange;
            // 
            // CacheButton
            // 
            this.CacheButton.Location = new System.Drawing.Point(189, 298);
            this.CacheButton.MaximumSize = new System.Drawing.Size(183, 24);
            this.CacheButton.MinimumSize = new System.Drawing.Size(183, 24);
            this.CacheButton.Name = "CacheButton";
            this.CacheButton.Size = new System.Drawing.Size(183, 24);
            this.CacheButton.TabIndex = 26;
            this.CacheButton.Text = "Cache at Current View";
            this.CacheButton.UseVisualStyleBackColor = true;
            this.CacheButton.Click += this.CacheButton_Click;
            // 
            // OptionsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(401, 365);
            this.ControlBox = false;
            this.Controls.Add(this.AlwaysViewROVCheckbox);
            this.Controls.Add(this.CacheButton);
            this.Controls.Add(this.ImageGroupBox);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.TrailsGroupBox);
            this.Controls.Add(this.groupBox1);
            this.Name = "OptionsScreen";
            this.Text = "OptionsScreen";
            this.LocationChanged += this.OptionChange;
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ZoomTiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HorTiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VertTiles)).EndInit();
            this.TrailsGroupBox.ResumeLayout(false);
            this.TrailsGroupBox.PerformLayout();
            this.ImageGroupBox.ResumeLayout(false);
            this.ImageGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
