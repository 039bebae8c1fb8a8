/*
 * Shows a long string in a fixed-size label one window of characters at a time, and lets the user
 * move that window by dragging across the label. ScrollLabel is a Panel that holds the Label and a
 * small PictureBox used as a position indicator, and it routes mouse-down and mouse-up from both
 * itself and the label to a Scroll instance. Scroll remembers the mouse-down X; on mouse-up it
 * compares it with the release X and shifts the window start by a whole window left or right. It
 * then returns the substring and moves the indicator. ScrollLabel keeps the full original text
 * apart from the shown substring, so every drag slices the same original string.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CalvaVan {
    /// <summary>
    /// Holds the window state for one label: the full text, the window start and length, and the
    /// last substring shown. Down must be called before GetScrolledText so the drag direction can
    /// be worked out.
    /// </summary>
    public class Scroll {
        private Label label;
        private PictureBox ScrollIndicator;
        /// <summary>
        /// Full text being windowed; GetScrolledText replaces it on every call.
        /// </summary>
        private string val;
        /// <summary>
        /// Result returned by GetScrolledText; Up resets it to the full text first, so a release
        /// outside the label returns the whole string.
        /// </summary>
        private string ScrolledText;
        /// <summary>
        /// Last substring actually applied, used by ChangeText to tell whether the window really
        /// moved.
        /// </summary>
        private string IsScrolled;
        /// <summary>
        /// X of the last mouse-down inside the label; it keeps its old value when a press lands
        /// outside.
        /// </summary>
        private int X = 0;
        /// <summary>
        /// Window start index; -1 means not yet set, and GetScrolledText then places the window at
        /// the end of the text.
        /// </summary>
        private int start = -1;
        private int len = 0;
        /// <summary>
        /// Pixel distance the indicator moves per window step, recomputed by MoveIndicator.
        /// </summary>
        private int step = -1;

        public Scroll(Label lbl, PictureBox scroll){
            label=lbl;
            ScrollIndicator=scroll;
        }

        /// <summary>
        /// Hit test against the label's bounds, edges included, using the label's Location within
        /// its parent.
        /// </summary>
        private bool CheckRegion(MouseEventArgs e) {
            if (label.Location.X <=e.X) {
                if (label.Location.X+label.Size.Width >=e.X) {
                    if (label.Location.Y <=e.Y) {
                        if (label.Location.Y+label.Size.Height >=e.Y) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Slices the window only when it lies fully inside the text. It returns true only when the
        /// slice differs from the previous one, so repeated drags at a clamped edge do not move the
        /// indicator again.
        /// </summary>
        private bool ChangeText() {
            if (start >= 0 && start+len <= val.Length) { 
                ScrolledText=val.Substring(start,len);
                if (ScrolledText == IsScrolled) {
                    return false;
                }
                else {
                    IsScrolled=ScrolledText;
                    return true;
                }                
            }
            return false;
        }

        /// <summary>
        /// Moves the indicator one step in Direction, or snaps it to the left or right edge when
        /// max is set; any Direction other than "+" or "-" only recomputes step.
        /// </summary>
        private void MoveIndicator(string Direction, bool max) {
            Form a=new Form();
            Graphics g=a.CreateGraphics();
            // Integer count of label widths the full text spans; e.g. 200 px of text in a 50 px
            // label gives 4, so step is 50/4 = 12. Text narrower than the label gives 0, and step
            // becomes the whole label width.
            int size=g.MeasureString(val, label.Font).ToSize().Width/label.Width;
            
            if (size != 0) {
                step=label.Width/(size);
            }
            else {
                step=label.Width;
            }
            
            g.Dispose();
            a.Dispose();
            
            switch (Direction) {
                case "+":
                    if (!max) {
                        // Shifts right by step minus half the indicator width; with step 12 and a
                        // 12 px indicator that is 6 px.
                        ScrollIndicator.Location=new Point(ScrollIndicator.Location.X+step-ScrollIndicator.Width/2,ScrollIndicator.Location.Y);
                    }
                    else {
                        // Right-aligns the indicator with the label's right edge.
                        ScrollIndicator.Location=new Point(label.Width-ScrollIndicator.Width,ScrollIndicator.Location.Y);
                    }
                    break;
                case "-":
                    if (!max) {
                        ScrollIndicator.Location=new Point(ScrollIndicator.Location.X-step+ScrollIndicator.Width/2,ScrollIndicator.Location.Y);
                    }
                    else {
                        ScrollIndicator.Location=new Point(0,ScrollIndicator.Location.Y);
                    }
                    break;
            }
        }

        /// <summary>
        /// Records where a drag starts; presses outside the label are ignored.
        /// </summary>
        public void Down(MouseEventArgs e) {
            if (CheckRegion(e)) {
                X=e.X;
            }
        }

        /// <summary>
        /// Decides the drag direction from the release X against the recorded press X and moves the
        /// window by one full length. Example with text "1234567890" and length 4: start 6
        /// ("7890"), drag left gives 2 ("3456"), again gives -2, clamped to 0 ("1234"), with the
        /// indicator snapped left.
        /// </summary>
        private void Up(MouseEventArgs e) {
            ScrolledText=val;
            if (CheckRegion(e)) {
                if (e.X < X) {
                    // Left drag moves the window toward the start of the text.
                    start-=len;
                    if (start < 0) {
                        start=0;
                        ChangeText();
                        MoveIndicator("-", true);
                    }
                    else {
                        if (ChangeText()){MoveIndicator("-", false);}
                    }
                }
                if (e.X > X) {
                    start += len;
                    // Reaching or passing the end clamps the window to the last len characters,
                    // e.g. start 8 with length 4 becomes 6 ("7890"), and snaps the indicator
                    // right. With text shorter than len, start becomes 0 and ChangeText fails, so
                    // the full text is returned.
                    if (start+len >= val.Length) {
                        start=val.Length-len;
                        if (start < 0) {
                            start=0;
                        }
                        ChangeText();
                        MoveIndicator("+", true);
                    }
                    else {
                        if (ChangeText()){MoveIndicator("+", false);}
                    }
                }
                // A click without horizontal movement re-slices the current window without moving
                // the indicator.
                if (e.X==X) {
                    ChangeText();
                }
            }
        }

        /// <summary>
        /// Entry point per mouse-up: stores the text and window length, then lets Up apply the drag
        /// and returns either the window substring or the full text.
        /// </summary>
        public string GetScrolledText(string Value, int StringMaxLength, MouseEventArgs e) {
            this.val=Value;
            this.len=StringMaxLength;
            // First use places the window at the tail; e.g. length 10 with window 4 starts at 6.
            if (this.start == -1) {
                this.start =val.Length-this.len;
            }
            Up(e);
            return ScrolledText;
        }
    }    
    
    //Maincontrol begin
    public class ScrollLabel : Panel {
        /// <summary>
        /// Child controls and the Scroll that drives them; scroll is replaced by
        /// SetScrollDefaultPosition, which discards its window state.
        /// </summary>
        private PictureBox pb;
        private Label lbl;
        private Scroll scroll;
        /// <summary>
        /// SetImage uses these three together to find an embedded image resource.
        /// </summary>
        private string m_ImagePath="";
        private string m_AssemblyName="";
        private string m_NameSpace="";
        private int m_PictureBoxX = 0;
        private int m_PictureBoxY = 0;
        private int m_PictureBoxWidth = 12;
        private int m_PictureBoxHeight = 3;
        /// <summary>
        /// First values ever assigned to ScrollX and ScrollY, restored by SetScrollDefaultPosition;
        /// bLoadX and bLoadY mark that they have been captured.
        /// </summary>
        private int m_PictureBoxDefaultX=0;
        private int m_PictureBoxDefaultY=0;    
        private bool bLoadX=false;
        private bool bLoadY=false;

        private int m_LabelWidth = 32;
        private int m_LabelHeight = 16;
        private string m_LabelText = "ScrollLabel";
        private string m_LabelOriginalValue = "";
        /// <summary>
        /// Window length in characters passed to Scroll on each mouse-up.
        /// </summary>
        private int m_LabelTextMaxLenght=1;
        
        private Font m_Font=new Font("Tahoma",8,FontStyle.Regular);
        private Color m_ForeColor=Color.Black;
        private ContentAlignment m_TextAllignment=ContentAlignment.MiddleCenter;
        
        /// <summary>
        /// While false, setting LabelText does not overwrite the stored original text; the mouse-up
        /// handler clears it so the shown substring never replaces the full string.
        /// </summary>
        private bool GetOriginalValues=true;
        
        /// <summary>
        /// Order matters: Scroll is built last because it takes the already created label and
        /// picture box.
        /// </summary>
        public ScrollLabel()
            : base() {
            InitializeEvents();
            InitializeLabel();
            InitializePictureBox();
            InitializeScroll();
        }

        /// <summary>
        /// The image is loaded by whichever of ImagePath, AssemblyName and NamespaceName is set
        /// last with all three non-empty.
        /// </summary>
        public string ImagePath {
            set {
                m_ImagePath=value;
                if (AssemblyName!="" && NamespaceName!="" && value!="") {
                    SetImage(AssemblyName, NamespaceName, value);
                }
            }
            get {
                return m_ImagePath;
            }                
        }
        
        public string AssemblyName {
            set {
                m_AssemblyName=value;
                if (ImagePath!="" && NamespaceName!="" && value!="") {
                    SetImage(value, NamespaceName, ImagePath);
                }
            }
            get {
                return m_AssemblyName;
            }                
        }
        
        public string NamespaceName {
            set {
                m_NameSpace=value;
                if (ImagePath!="" && AssemblyName!="" && value!="") {
                    SetImage(AssemblyName, value, ImagePath);
                }
            }
            get {
                return m_NameSpace;
            }                
        }
        
        /// <summary>
        /// The first assignment also becomes the default position; later ones only move the
        /// indicator.
        /// </summary>
        public int ScrollX {
            set {
                m_PictureBoxX = value;
                if (!bLoadX) {
                    m_PictureBoxDefaultX = value;
                    bLoadX = true;
                }
                ResetPictureBoxLocation();
            }
            get {
                return m_PictureBoxX;
            }
        }
        
        public int ScrollY {
            set {
                m_PictureBoxY = value;
                if (!bLoadY) {
                    m_PictureBoxDefaultY = value;
                    bLoadY = true;
                }
                ResetPictureBoxLocation();
            }
            get {
                return m_PictureBoxY;
            }
        }
        
        public int ScrollWidth {
            set {
                m_PictureBoxWidth = value;
                ResetPictureBoxSize();
            }
            get {
                return m_PictureBoxWidth;
            }                
        }
        
        public int ScrollHeight {
            set {
                m_PictureBoxHeight = value;
                ResetPictureBoxSize();
            }
            get {
                return m_PictureBoxHeight;
            }                
        }    
        
        public int LabelWidth {
            set {
                m_LabelWidth = value;
                ResetLabelSize();
            }
            get {
                return m_LabelWidth;
            }                
        }
        
        public int LabelHeight {
            set {
                m_LabelHeight = value;
                ResetLabelSize();
            }
            get {
                return m_LabelHeight;
            }                
        }
        
        public int LabelTextMaxLenght {
            set {
                m_LabelTextMaxLenght=value;
            }
            get {
                return m_LabelTextMaxLenght;
            }                
        }
        
        /// <summary>
        /// Sets the displayed text and, outside a mouse-up, also the full original text that
        /// scrolling slices.
        /// </summary>
        public string LabelText {
            set {
                m_LabelText = value;
                ResetLabelText();
                LabelOriginalValue=value;
            }
            get {
                return m_LabelText;
            }
        }
        
        private string LabelOriginalValue {
            set {
                if (GetOriginalValues) {
                    m_LabelOriginalValue=value;
                }
            }
            get {
                return m_LabelOriginalValue;
            }
        }
       
        public Font font {
            set {
                m_Font=value;
                ResetLabelFont();
                lbl.Invalidate();
            }
            get {
                return m_Font;
            }
        }

        public Color foreColor {
            set {
                m_ForeColor=value;
                ResetLabelForeColor();
                lbl.Invalidate();
            }
            get {
                return m_ForeColor;
            }
        }        
        public ContentAlignment TextAlignment {
            set {
                m_TextAllignment=value;
                ResetLabelAlignment();
                lbl.Invalidate();
            }
            get {
                return m_TextAllignment;
            }
        }
        
        private void InitializeEvents() {
            this.MouseDown += new MouseEventHandler(ScrollLabel_MouseDown);
            this.MouseUp += new MouseEventHandler(ScrollLabel_MouseUp);
        }
        
        private void InitializePictureBox() {
            pb=new PictureBox();
            ResetPictureBoxLocation();
            ResetPictureBoxSize();
            this.Controls.Add(pb);
            // The indicator is kept above the label so it stays visible over the text.
            pb.BringToFront();
        }
        
        private void InitializeLabel() { 
            lbl=new Label();             
            ResetLabelSize();           
            lbl.Location=new Point(0,0);
            lbl.TextAlign=ContentAlignment.MiddleCenter;
            // The label covers the panel area, so its mouse events are wired to the same handlers
            // as the panel's.
            lbl.MouseDown += new MouseEventHandler(ScrollLabel_MouseDown);
            lbl.MouseUp += new MouseEventHandler(ScrollLabel_MouseUp);
            ResetLabelText();
            this.Controls.Add(lbl);
            lbl.SendToBack();
        }

        private void InitializeScroll() {
            scroll=new Scroll(lbl, pb);
        }        
        //Public method to reset scroll position to default
        public void SetScrollDefaultPosition() {
            // Restores the first indicator position and the full text. A new Scroll then resets
            // the window start to -1, so the next drag begins again from the tail.
            ScrollX=m_PictureBoxDefaultX;
            ScrollY=m_PictureBoxDefaultY;
            LabelText=LabelOriginalValue;
            InitializeScroll();
        }

        private void ResetPictureBoxLocation() {//Apply position settings for picturebox after value change
            pb.Location=new Point(ScrollX, ScrollY);
        }
        
        private void ResetPictureBoxSize() {//Apply size settings for picturebox after value change
            pb.Size=new Size(ScrollWidth, ScrollHeight);
        }
        
        private void ResetLabelSize() {//Apply size settings for label after value change
            lbl.Size = new Size(LabelWidth,m_LabelHeight);
        }
        
        private void ResetLabelText() {//Apply text settings for label after value change
            lbl.Text=LabelText;
        }

        private void ResetLabelFont() {
            lbl.Font=font;
        }

        private void ResetLabelForeColor() {
            lbl.ForeColor=foreColor;
        }
        
        private void ResetLabelAlignment() {
            lbl.TextAlign=TextAlignment;
        }

        /// <summary>
        /// Loads the assembly from the path in asm and reads the resource named namespace.path. Any
        /// failure is caught and the current image is kept.
        /// </summary>
        private void SetImage(string asm, string namespc, string path) { //Set Image to picturebox
            if (path !="" && namespc !="" && asm !="") {
                try {
                    Assembly _assembly=Assembly.LoadFrom(asm);
                    System.IO.Stream _imageStream=_assembly.GetManifestResourceStream(namespc + "." + path);
                    pb.Image=new Bitmap(_imageStream);
                }
                catch(Exception) { //Image load exception
                }
            }
        }
        
        private void ScrollLabel_MouseDown(Object sender,MouseEventArgs e) {
            scroll.Down(e);
        }
        
        /// <summary>
        /// Feeds the original full text, not the currently shown substring, into Scroll, then
        /// displays the returned slice.
        /// </summary>
        private void ScrollLabel_MouseUp(Object sender,MouseEventArgs e) {
            GetOriginalValues=false;
            LabelText=scroll.GetScrolledText(LabelOriginalValue, LabelTextMaxLenght, e);
            // Re-enables capture so later external LabelText assignments update the original text
            // again.
            GetOriginalValues=true;
        }
    }    
    //Maincontrol End
}
