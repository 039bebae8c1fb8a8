using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;

namespace galsaLio
{
	/// <summary>
	/// Записывает единицу измерения и ее значение в формате <см>:<значение>
	/// </summary>
	public class CustomLabelTextBox : Panel
	{
		
		private TextBoxEx            TextBox;                     // поле для ввода значений
		private System.Windows.Forms.Label LabelBox;              // поле для отображения единицы измерения                                      
		/// <summary>
		/// Static: it holds the box that last raised GotFocus, and GetSelectedBox returns the same
		/// object from any instance.
		/// </summary>
		public static TextBoxEx SelectedBox;                      // поле, активное на данный момент
		public  int    ID;                                        // номер единицы измерения в файле конфигураций
		public  string Code;                                      // код единицы измерения
		public  string Value;                                     // значение параметра
		/// <summary>
		/// Static gate read by CustomKBD. It is set on GotFocus and cleared by the BACK key.
		/// </summary>
		public static bool TextBoxGotFocus = false;               // факт нажатия на textBox с пом. стилуса(включен или выключен GotFocus)
		public static bool IsCalcClicked = false;                 // была ли нажата кнопка Calc
		public static bool IsClearClicked = false;                // была ли нажата кнопка Clear
        public static bool IsCheckedTextBox = true;               // нельзя зажимать две textBox одновременно(клик по тексборк + кнопка)
		public static int Count = 0;                              // кол-во CustomLabelTextBox              
		public static int lastID = 0;                             // последний заполенный элемент
        /// <summary>
        /// Code of the box that last took focus. TextBox_TextChanged checks every box against it,
        /// not against the box's own Code.
        /// </summary>
        public static string lastCode = ""; 
        public static bool checkGotFocus = false;
        int gHeight    = 18;                                      // высота элемента
		int gSpace     = 3;                                       // отступ между TextBox и LabelBox
		int gTextWidth = 130;                                     // длина элемента
        int gLabelWidth = 80;  
        public delegate void CodeChange     (object sender, EventArgs e);
        public   event CodeChange OnCodeChange;
        public CustomLabelTextBox(int measureID, string measureCode)
        {
            InitializeComponents();
            SetInfo(measureID, measureCode);
        }
        #region for noGIS functions
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        public CustomLabelTextBox()
        {
            InitializeComponents();
        }
        /// <summary>
        /// Unlike SetInfo, this leaves ID unchanged.
        /// </summary>
        public void SetCustomInfo(string measureName, string measureCode)
         {
            LabelBox.Text = measureCode;                         // отображается код единицы измерения
            Code            = measureCode;                       // запоминается код единицы измерения
         }
        #endregion
		public void SetInfo(int measureID, string measureCode)
		{
			ID              = measureID;                         // берется id
			Code            = measureCode;                       // запоминается код единицы измерения
			LabelBox.Text   = Code;                              // отображается код единицы измерения
		}

		/// <summary>
		/// Goes through TextBox_TextChanged, so the text is checked against lastCode and can be
		/// shortened or cleared.
		/// </summary>
		public void SetValue(string value)
		{
			TextBox.Text = value;								 // вставляется текущее значение параметра                           
		}
        #region Perfomance
        public void InitializeComponents()
		{
			TextBox = new TextBoxEx();							 // инициализировали textBox
            TextBox.GotFocus      += new EventHandler(TextBox_GotFocus);
            TextBox.TextChanged   += new EventHandler(TextBox_TextChanged);
            TextBox.LostFocus     += new EventHandler(TextBox_LostFocus);
            TextBox.Click         += new EventHandler(TextBox_Click);
            TextBox.Style = TextBoxStyle.Numeric;			     // установили свойства поля TextBox
			TextBox.Multiline = true;
			TextBox.TextAlign = HorizontalAlignment.Right;
			TextBox.Text = "";
			LabelBox = new System.Windows.Forms.Label();         // инициализировали label
            LabelBox.Text = Code;                                // установили текст
			LabelBox.BackColor = Color.Silver;                   // цвет фона
			TextBox.ForeColor = LabelBox.ForeColor = Color.Black; // the desktop hands the panel's ForeColor down, the device does not
			TextBox.Size = new Size(gTextWidth, gHeight);        // размер поля textBox
			TextBox.Location = new Point(0, 0);                  // расположение относительно one panel								 
			LabelBox.Size = new Size(gLabelWidth + 5, gHeight);  // размер поля label
			LabelBox.Location =
				new Point(gSpace + gTextWidth - 2, 0);			 // расположение относительно one panel
			this.BackColor = Color.Silver;                       // цвет фона всей панели(one panel)
			// 130+80+2*3=216 wide. The label starts at 3+130-2=131 and is 85 wide, so it ends at
			// 216, the panel's right edge.
			Size = new Size(gTextWidth + gLabelWidth + 2*gSpace, gHeight);
			Controls.Add(TextBox);                               // добавили TextBox
			Controls.Add(LabelBox);                              // добавили Label
        }
        #endregion
        #region Performance
        /// <summary>
        /// Value is never touched when the field becomes empty, so it keeps its last accepted text.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {

           // Orange first, white second: if this box is SelectedBox it ends white, so only a
           // previously selected box stays orange.
           if (SelectedBox != null) SelectedBox.BackColor = Color.Orange; // ставим оранжевый цвет колбаске
           TextBox.BackColor = Color.White;                        // позадник textBox белый
           // если текущее поле выбора - одно из полей задачи насчета систем счисления
           if (lastCode == "Bin" || lastCode == "Oct" || lastCode == "Dec" || lastCode == "Hex")
           {
               // Only the last character is checked. Removing it sets Text and raises this handler
               // again, so invalid trailing characters are stripped one per call until the last
               // one passes. Earlier characters are never checked.
               int              len = TextBox.Text.Length;
               if (len > 0)
               {
                    string       ch = TextBox.Text[len - 1].ToString();
                    bool        yes = false;
                    if (lastCode == "Bin")                                               // проверка для системы счисления
                    {
                        string pat = @"[01]";                                            // реализация с помощью рег выражений
                        yes = System.Text.RegularExpressions.Regex.IsMatch(ch, pat);     // проверка         
                    }
                    else if (lastCode == "Oct")                                          // восьмиричная система
                    {
                        string pat = @"[0-7]";
                        yes = System.Text.RegularExpressions.Regex.IsMatch(ch, pat);
                    }
                    else if (lastCode == "Dec")                                          // десятичная система
                    {
                        string pat = @"[0-9]";
                        yes = System.Text.RegularExpressions.Regex.IsMatch(ch, pat);
                    }
                    else                                                                // шестнадцатеричная система
                    {
                        // Uppercase only, so 'a' to 'f' are removed.
                        string pat = @"[0-9A-F]";
                        yes = System.Text.RegularExpressions.Regex.IsMatch(ch, pat);
                    }
                    if (yes == true) Value = TextBox.Text;                              // тексбокс заполняется продуктивными символами
                    else TextBox.Text = TextBox.Text.Remove(len - 1, 1);                // если был набран непродуктивный символ он лишается!
               }
           }
			else if (TextBox.TextLength > 0)
			{
				// Calculator results are stored without parsing. The flag is cleared only by a
				// non-empty change.
				if (IsCalcClicked)                                                      // если кнопка калькулятора нажата
				{
					Value = TextBox.Text;
					IsCalcClicked = false;                                              // сбросили флаг кнопки
				}
				else                                                                    // если в филд набирается число вручную
				{
					bool     isRight = true;                                            // проверка введенной строки на число (с плавающей или обычной точкой)
                    try
                    {
                       // Parses in the current culture. "0." passes, but "." alone fails and
                       // clears the whole field, not just the last character.
                       double.Parse(TextBox.Text);
                    }
                    catch
                    {
                             isRight = false; 
                    }
                    if (isRight == true) Value = TextBox.Text;                         // если набранное текст parseRight              
					else TextBox.Text = ""; 	                                       // иначе текст стирается в поле                      
				}
			}
		}

		private void TextBox_LostFocus(object sender, EventArgs e)
		{
            TextBox.BackColor = Color.White;
		}

		private void TextBox_GotFocus(object sender, EventArgs e)				 
		{
			checkGotFocus  = true;
			TextBoxGotFocus = true;                                              // факт нажатия textBox с пом. стилуса           
			// Records this box as the last focused one. lastCode then decides the number-base
			// check for every box.
			lastID = ID;                                                         // запоминание последнего записанного измерения
			lastCode = Code;
			if (TextBox.TextLength > 0) Value = TextBox.Text; 
            SelectedBox = (TextBoxEx)sender;
            // Raised without a null check, so a handler must be attached to OnCodeChange before
            // the box can take focus.
            OnCodeChange(sender, e);
        }	
        public TextBoxEx GetSelectedBox()
        {
            return SelectedBox;
            
        }
        #endregion
        #region Events
        private void TextBox_Click(object sender, EventArgs e)
		{
        }  
        #endregion
    }
}
