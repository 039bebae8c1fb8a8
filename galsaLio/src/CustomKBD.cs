using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using OpenNETCF.Windows.Forms;

namespace galsaLio
{
	/// <summary>
	/// Инициализирует и расставляет на форме панель с кнопками, содержащими
	/// числа, буквы, точку, стрелка назад и сброс
	/// </summary>
	public class CustomKBD : Panel
	{
		#region fields
		/// <summary>
		/// Column X positions are 152, 152+29=181 and 152+58=210. They are computed from the
		/// statics when the panel is created, so changing btnWidth or space later does not move
		/// existing buttons.
		/// </summary>
		private int LocationXbegin = CustomKBD.Indent;   // позиция по оси X для кнопок колонки 1(LeftFirst)
		private int LocationXmiddle = CustomKBD.Indent + 
                                    (CustomKBD.btnWidth + CustomKBD.space);
		private int LocationXend = CustomKBD.Indent + 
								  (CustomKBD.btnWidth + CustomKBD.space) * 2;
		/// <summary>
		/// Row Y positions are 0, 19 and 38. The bottom row (dot, 0, back) sits at 38+15+4=57.
		/// </summary>
		private int LocationYbegin = 0;                   // позиция по оси У для кнопок ряда 1 (UpFirst)
		private int LocationYmiddle = CustomKBD.btnHeight + CustomKBD.space;
		private int LocationYend = (CustomKBD.btnHeight + CustomKBD.space) * 2;
		private bool DotIsClicked    = false;			 // клавиша DOT нажата или нет
		private bool ZeroIsClicked   = false;			 // клавиша ZERO нажата или нет
		/// <summary>
		/// Set by dotIsClicked. It is true when the text already holds '.' or ','.
		/// </summary>
		private bool DotClicked      = false;			 // в TextBox уже есть точка или нет

		public static int btnHeight      = 15;			 // высота кнопок
		public static int btnWidth       = 25;			 // ширина кнопок
		public static int space          = 4;			 // отступ между кнопками
		private static int  Indent       = 152;			 // отступ относительно окна Measurement
		/// <summary>
		/// Static, so it is shared by every keypad. tbDot_Click sets it only around its own
		/// ScanCode calls, so that DOT yields "0" plus the separator on an empty or fully selected
		/// field.
		/// </summary>
		public static bool  onlyDotClicked = false;		 // только точка или точка и следующие цифры
		public enum KBDType {
			GSM,
			CALC
		}

		private   TextBox      inputBox;				     // текущее текстовое поле с числом
		private CustomButton   tb0;				         // клавиша 0
		private CustomButton   tb1;				         // клавиша 1				    
		private CustomButton   tb2;						 // клавиша 2			
		private CustomButton   tb3;						 // клавиша 3			
		private CustomButton   tb4;                      // клавиша 4
		private CustomButton   tb5;                      // клавиша 5
		private CustomButton   tb6;                      // клавиша 6
		private CustomButton   tb7;                      // клавиша 7
		private CustomButton   tb8;                      // клавиша 8
		private CustomButton   tb9;                      // клавиша 9
		private CustomButton   tbA;                      // клавиша A
		private CustomButton   tbB;                      // клавиша B
		private CustomButton   tbC;                      // клавиша C
		private CustomButton   tbD;                      // клавиша D
		private CustomButton   tbE;                      // клавиша E
		private CustomButton   tbF;                      // клавиша F
		private CustomButton   tbDot;                    // клавиша DOT
		private CustomButton   tbBack;                   // клавиша BACK
        //----------------------------------------------------------------------//
        public CustomButton    tbClear;                  // клавиша CLEAR
        public CustomButton    tbCalc;                   // клавиша CALCULATE
		#endregion
		public CustomKBD(KBDType kbtype)
		{
			InitButtons(kbtype);                         // инициализируем кнопки(наполняем содержимым)
		}
		#region custom Perfomance
		/// <summary>
		/// Creates, places and adds a new set of buttons on every call, so a second call on the
		/// same panel adds a second set.
		/// </summary>
		public void InitButtons(KBDType KBDstyle)
		{
			tb0     = new CustomButton(CustomButton.KBDCode.ZERO );		 // инициализируем кнопку 0
			tb1     = new CustomButton(CustomButton.KBDCode.ONE  );		 // инициализируем кнопку 1		
			tb2     = new CustomButton(CustomButton.KBDCode.TWO  );		 // инициализируем кнопку 2						
			tb3     = new CustomButton(CustomButton.KBDCode.THREE);		 // инициализируем кнопку 3						
			tb4     = new CustomButton(CustomButton.KBDCode.FOUR );		 // инициализируем кнопку 4						
			tb5     = new CustomButton(CustomButton.KBDCode.FIVE );		 // инициализируем кнопку 5						
			tb6     = new CustomButton(CustomButton.KBDCode.SIX  );		 // инициализируем кнопку 6						
			tb7     = new CustomButton(CustomButton.KBDCode.SEVEN);		 // инициализируем кнопку 7						
			tb8     = new CustomButton(CustomButton.KBDCode.EIGHT);		 // инициализируем кнопку 8						
			tb9     = new CustomButton(CustomButton.KBDCode.NINE );		 // инициализируем кнопку 9						
			tbA     = new CustomButton(CustomButton.KBDCode.A    );		 // инициализируем кнопку A						
			tbB     = new CustomButton(CustomButton.KBDCode.B    );		 // инициализируем кнопку B						
			tbC     = new CustomButton(CustomButton.KBDCode.C    );		 // инициализируем кнопку C						
			tbD     = new CustomButton(CustomButton.KBDCode.D    );		 // инициализируем кнопку D						
			tbE     = new CustomButton(CustomButton.KBDCode.E    );		 // инициализируем кнопку E						
			tbF     = new CustomButton(CustomButton.KBDCode.F    );		 // инициализируем кнопку F						
			tbDot   = new CustomButton(CustomButton.KBDCode.DOT  );		 // инициализируем кнопку DOT						
			tbBack  = new CustomButton(CustomButton.KBDCode.BACK );		 // инициализируем кнопку BACK						
			tbClear = new CustomButton(CustomButton.KBDCode.CLEAR);		 // инициализируем кнопку CLEAR						
			tbCalc  = new CustomButton(CustomButton.KBDCode.CALC );		 // инициализируем кнопку CALC	
			tb1.BackgroundImage = Tools.GetFlag("1", "gif");
			tb1.ActiveBackgroundImage = Tools.GetFlag("1_clicked", "gif");
			tb1.BorderStyle = BorderStyle.None;
			tb2.BackgroundImage = Tools.GetFlag("2", "gif");
			tb2.ActiveBackgroundImage = Tools.GetFlag("2_clicked", "gif");
			tb2.BorderStyle = BorderStyle.None;
			tb3.BackgroundImage = Tools.GetFlag("3", "gif");
			tb3.ActiveBackgroundImage = Tools.GetFlag("3_clicked", "gif");
			tb3.BorderStyle = BorderStyle.None;
			tb4.BackgroundImage = Tools.GetFlag("4", "gif");
			tb4.ActiveBackgroundImage = Tools.GetFlag("4_clicked", "gif");
			tb4.BorderStyle = BorderStyle.None;
			tb5.BackgroundImage = Tools.GetFlag("5", "gif");
			tb5.ActiveBackgroundImage = Tools.GetFlag("5_clicked", "gif");
			tb5.BorderStyle = BorderStyle.None;
			tb6.BackgroundImage = Tools.GetFlag("6", "gif");
			tb6.ActiveBackgroundImage = Tools.GetFlag("6_clicked", "gif");
			tb6.BorderStyle = BorderStyle.None;
			tb7.BackgroundImage = Tools.GetFlag("7", "gif");
			tb7.ActiveBackgroundImage = Tools.GetFlag("7_clicked", "gif");
			tb7.BorderStyle = BorderStyle.None;
			tb8.BackgroundImage = Tools.GetFlag("8", "gif");
			tb8.ActiveBackgroundImage = Tools.GetFlag("8_clicked", "gif");
			tb8.BorderStyle = BorderStyle.None;
			tb9.BackgroundImage = Tools.GetFlag("9", "gif");
			tb9.ActiveBackgroundImage = Tools.GetFlag("9_clicked", "gif");
			tb9.BorderStyle = BorderStyle.None;
			tb0.BackgroundImage = Tools.GetFlag("0", "gif");
			tb0.ActiveBackgroundImage = Tools.GetFlag("0_clicked", "gif");
			tb0.BorderStyle = BorderStyle.None;
			tbDot.BackgroundImage = Tools.GetFlag("dot", "gif");
			tbDot.ActiveBackgroundImage = Tools.GetFlag("dot_clicked", "gif");
			tbDot.BorderStyle = BorderStyle.None;
			tbBack.BackgroundImage = Tools.GetFlag("backspace", "gif");
			tbBack.ActiveBackgroundImage = Tools.GetFlag("backspace_clicked", "gif");
			tbBack.BorderStyle = BorderStyle.None;
			tbCalc.BackgroundImage = Tools.GetFlag("calculate", "gif");                  // бэкграунды для кнопок
			tbCalc.ActiveBackgroundImage = Tools.GetFlag("calculate_clicked", "gif");
			tbCalc.BorderStyle = BorderStyle.None;
			tbClear.BackgroundImage = Tools.GetFlag("clear", "gif");
			tbClear.ActiveBackgroundImage = Tools.GetFlag("clear_clicked", "gif");
			tbClear.BorderStyle = BorderStyle.None;

			tb0.Size     = new Size(btnWidth, btnHeight);                                // размер кнопок			     
			tb1.Size     = new Size(btnWidth, btnHeight);
			tb2.Size     = new Size(btnWidth, btnHeight);
			tb3.Size     = new Size(btnWidth, btnHeight);
			tb4.Size     = new Size(btnWidth, btnHeight);
			tb5.Size     = new Size(btnWidth, btnHeight);
			tb6.Size     = new Size(btnWidth, btnHeight);
			tb7.Size     = new Size(btnWidth, btnHeight);
			tb8.Size     = new Size(btnWidth, btnHeight);			
			tb9.Size     = new Size(btnWidth, btnHeight);
			tbA.Size     = new Size(btnWidth, btnHeight);
			tbB.Size     = new Size(btnWidth, btnHeight);
			tbC.Size     = new Size(btnWidth, btnHeight);
			tbD.Size     = new Size(btnWidth, btnHeight);
			tbE.Size     = new Size(btnWidth, btnHeight);
			tbF.Size     = new Size(btnWidth, btnHeight);
			tbDot.Size   = new Size(btnWidth, btnHeight);
			tbBack.Size  = new Size(btnWidth, btnHeight);
			// Calc is 2*25+7=57 wide at x 5, and Clear is 2*25+1=51 wide at x 85. Both end before
			// x 152, to the left of the digit grid.
			tbClear.Size = new Size(2*btnWidth+1, btnHeight);
			tbCalc.Size  = new Size(2*btnWidth+7, btnHeight);

			// GSM puts 1-2-3 on the top row like a phone. The other layout puts 7-8-9 on top like
			// a calculator. The bottom row is dot, 0, back in both.
			if (KBDstyle == KBDType.GSM)                                                 // если панель расположена горизонтально
			{																			      
				tb0.Location     = new Point(LocationXmiddle, LocationYend + btnHeight + space);                          
				tbDot.Location   = new Point(LocationXbegin,  LocationYend + btnHeight + space);  
				tbBack.Location  = new Point(LocationXend,    LocationYend + btnHeight + space);       
				tb1.Location = new Point(LocationXbegin,  LocationYbegin);                
                tb2.Location = new Point(LocationXmiddle, LocationYbegin);	
                tb3.Location = new Point(LocationXend,    LocationYbegin);
                tb4.Location = new Point(LocationXbegin,  LocationYmiddle);
                tb5.Location = new Point(LocationXmiddle, LocationYmiddle);	
                tb6.Location = new Point(LocationXend,    LocationYmiddle);	
				tb7.Location = new Point(LocationXbegin,  LocationYend);
 				tb8.Location = new Point(LocationXmiddle, LocationYend);	
 				tb9.Location = new Point(LocationXend,    LocationYend);	
				// At y 45 they end at 60, inside the 72-pixel panel height.
				tbCalc.Location = new Point(5,  45);
				tbClear.Location = new Point(85, 45);
			}
			else																 // если панель расположена вертикально
			{
				tb0.Location    = new Point(LocationXmiddle, LocationYend + btnHeight + space);  
				tbDot.Location  = new Point(LocationXbegin,  LocationYend + btnHeight + space);  
				tbBack.Location = new Point(LocationXend,    LocationYend + btnHeight + space);  
				tb7.Location = new Point(LocationXbegin,  LocationYbegin);
				tb8.Location = new Point(LocationXmiddle, LocationYbegin);	
				tb9.Location = new Point(LocationXend,    LocationYbegin);
				tb4.Location = new Point(LocationXbegin,  LocationYmiddle);
				tb5.Location = new Point(LocationXmiddle, LocationYmiddle);	
				tb6.Location = new Point(LocationXend,    LocationYmiddle);	
				tb1.Location = new Point(LocationXbegin,  LocationYend);
				tb2.Location = new Point(LocationXmiddle, LocationYend);	
				tb3.Location = new Point(LocationXend,    LocationYend);	
				tbCalc.Location = new Point(5,  45);
				tbClear.Location = new Point(85, 45);
			}

			// 0 and DOT have their own handlers because they limit leading zeros and a second
			// separator.
			tb0.Click += new EventHandler(tbZero_Click);								// производим подписку
			tb1.Click += new EventHandler(tb_Click);	                                // делегатов на соответствующие
			tb2.GotFocus += new EventHandler(tb_GotFocus);
			tb2.Click += new EventHandler(tb_Click);											        
			tb3.GotFocus += new EventHandler(tb_GotFocus);
            tb3.Click += new EventHandler(tb_Click);
			tb4.GotFocus += new EventHandler(tb_GotFocus);
            tb4.Click += new EventHandler(tb_Click);
			tb5.GotFocus += new EventHandler(tb_GotFocus);
            tb5.Click += new EventHandler(tb_Click);			
			tb6.GotFocus += new EventHandler(tb_GotFocus);
            tb6.Click += new EventHandler(tb_Click);
			tb7.GotFocus += new EventHandler(tb_GotFocus);
            tb7.Click += new EventHandler(tb_Click);
			tb8.GotFocus += new EventHandler(tb_GotFocus);
            tb8.Click += new EventHandler(tb_Click);            
			tb9.GotFocus += new EventHandler(tb_GotFocus);
            tb9.Click += new EventHandler(tb_Click);			
			tbA.Click += new EventHandler(tb_Click);			
			tbB.Click += new EventHandler(tb_Click);			
			tbC.Click += new EventHandler(tb_Click);			
			tbD.Click += new EventHandler(tb_Click);			
			tbE.Click += new EventHandler(tb_Click);			
			tbF.Click += new EventHandler(tb_Click);			
			tbDot.Click  += new EventHandler(tbDot_Click);
			tbDot.GotFocus += new EventHandler(tb_GotFocus);
			tbBack.Click += new EventHandler(tbBack_Click);
            tbBack.GotFocus += new EventHandler(tb_GotFocus);
			Controls.Add(tb0);															// добавляем кнопку на форму
			Controls.Add(tb1);															// добавляем кнопку на форму
			Controls.Add(tb2);													        // добавляем кнопку на форму 	              
			Controls.Add(tb3);													        // добавляем кнопку на форму
			Controls.Add(tb4);                                                          // добавляем кнопку на форму
			Controls.Add(tb5);                                                          // добавляем кнопку на форму
			Controls.Add(tb6);                                                          // добавляем кнопку на форму
			Controls.Add(tb7);                                                          // добавляем кнопку на форму
			Controls.Add(tb8);                                                          // добавляем кнопку на форму
			Controls.Add(tb9);                                                          // добавляем кнопку на форму
			Controls.Add(tbA);															// добавляем кнопку на форму
			Controls.Add(tbB);															// добавляем кнопку на форму
			Controls.Add(tbC);														    // добавляем кнопку на форму 	              
			Controls.Add(tbD);													        // добавляем кнопку на форму
			Controls.Add(tbE);                                                          // добавляем кнопку на форму
			Controls.Add(tbF);                                                          // добавляем кнопку на форму
			Controls.Add(tbDot);                                                        // добавляем кнопку на форму
			Controls.Add(tbBack);                                                       // добавляем кнопку на форму
			Controls.Add(tbClear);                                                      // добавляем кнопку на форму
			Controls.Add(tbCalc);														// добавляем кнопку на форму
			BackColor = Color.Gray;
			// 152+3*25+2*4=235 wide, which is the right edge of the third column (210+25).
			// 4*15+3*4=72 high, which is the bottom of the last row (57+15).
			Size = new Size(CustomKBD.Indent + 3*CustomKBD.btnWidth + 2*CustomKBD.space, 
							4*CustomKBD.btnHeight + 3*CustomKBD.space);	 
		}		
        #endregion

        /// <summary>
        /// tbZero_Click, tbDot_Click and tbBack_Click use inputBox without a null check, so it must
        /// be set before any CustomLabelTextBox takes focus.
        /// </summary>
        public void SetInputTextBox(TextBox tb)
		{
			inputBox = tb; 	
		}
        #region Performance
        /// <summary>
        /// Both '.' and ',' count because the separator typed comes from the device culture. With
        /// empty text the loop does not run and DotClicked keeps its old value, so callers read it
        /// only when the text is non-empty.
        /// </summary>
        private void dotIsClicked()                                      // точку нажали или нет
		{
			CustomLabelTextBox.checkGotFocus = false;
			for (int i = 0; i < inputBox.Text.Length; i++)
			{
				if (inputBox.Text[i].ToString() == "." || inputBox.Text[i].ToString() == ",") 
				{
					DotClicked = true;
					break;
				}
				else DotClicked = false;
			}
		}
        private void tbZero_Click(object sender, EventArgs e)                // нажали на 0
		{
			CustomLabelTextBox.checkGotFocus = false;
			// Keys act only while CustomLabelTextBox.TextBoxGotFocus is set, which a text box's
			// GotFocus turns on.
			if (CustomLabelTextBox.TextBoxGotFocus)
			{
				 ZeroIsClicked = true;
				 dotIsClicked();                                             // проверили, что точку нажали или бывла уже установлена 
				 if (inputBox.Text.Length > 0)                               // если filed содержит какой-то текст
				 {
					 // ZeroIsClicked now means the first character is not 0. So "" gives "0", "5"
					 // gives "50" and "0.5" gives "0.50", while "0" stays "0".
					 if (inputBox.Text[0].ToString() == "0") ZeroIsClicked = false; 
					 if (ZeroIsClicked || DotClicked)                        // если первый символ не ноль или точка уже есть          
						 {
							 if (inputBox.SelectionLength > 0)               // если выделенный текст есть в filed
							 inputBox.SelectedText =              
													ScanCode(((CustomButton)sender).KeyCode);			 
						else inputBox.Text += ScanCode(((CustomButton)sender).KeyCode);                        
						  }
				 }
				 else { if (inputBox.SelectionLength > 0)  inputBox.SelectedText = ScanCode(((CustomButton)sender).KeyCode);
						else inputBox.Text += ScanCode(((CustomButton)sender).KeyCode); }
			} 
		}
		private void tbDot_Click(object sender, EventArgs e)                // нажали на DOT
		{
			CustomLabelTextBox.checkGotFocus = false;
			if (CustomLabelTextBox.TextBoxGotFocus)
			{
				DotIsClicked = true;
				// Empty field or whole text selected: the field becomes "0" plus the separator,
				// e.g. "0." under en-US. A partial selection matches neither branch and the key is
				// ignored.
				if ((inputBox.Text.Length == 0) || (inputBox.SelectionLength == inputBox.Text.Length)) 
				{
					onlyDotClicked = true;
					if (inputBox.SelectionLength > 0)                        // если выделенный текст был
						inputBox.Text = ScanCode(
						((CustomButton)sender).KeyCode);					 // то точка заменяет все. что в TextBox
					else if (DotIsClicked)                                   // если выделенного текста нет, то точку принимаем
					 inputBox.Text += ScanCode(((CustomButton)sender).KeyCode);
				}
				else if (inputBox.SelectionLength == 0)                      // если же выделенного текста нет, проверяем
				{															 // является ли точка уникальной в .Text
					  // The separator is appended at the end of the text, not at the caret.
					  for (int i = 0; i < inputBox.Text.Length; i++)         // и если нет, то точку в TetxBox не принимаем
					  {
							if ( (inputBox.Text[i].ToString() == ".") || 
								 (inputBox.Text[i].ToString() == ",")  )  
						  {
							  DotIsClicked = false;							 
							  break;						
						  }						  					
					  }
				 if (inputBox.SelectionLength > 0)                                
						inputBox.Text = ScanCode(((CustomButton)sender).KeyCode);
					else if (DotIsClicked)
						inputBox.Text += ScanCode(((CustomButton)sender).KeyCode);
				}
			}
			// Reset so later ScanCode calls for DOT yield the bare separator.
			onlyDotClicked = false;	                                         // восстановили влаг в исходное
		}
		private void tbBack_Click(object sender, EventArgs e)                // нажали на стрелку BACK
		{
			CustomLabelTextBox.checkGotFocus = false;
			if (CustomLabelTextBox.TextBoxGotFocus)
				if (inputBox.SelectionLength > 0) 								 // если выделенный текст был в TextBox, он пропадает!
					inputBox.SelectedText = "";
				else
				{
					int index = inputBox.SelectionStart;						 
					if (index > 0) inputBox.Text = inputBox.Text.Remove(index - 1, 1); // позиция курсора(последний символ) удаляется
					else if (inputBox.TextLength > 0)                            // если курсор в начале, удаляется последний символ
						 inputBox.Text = inputBox.Text.Remove(inputBox.TextLength - 1, 1);
				}
			// Runs whatever the flag was, so after BACK further key presses are ignored until a
			// text box raises GotFocus again.
			CustomLabelTextBox.TextBoxGotFocus = false;                          // флаг установка недоступна  
		}
		/// <summary>
		/// Handles 1 to 9 and A to F. Only this handler tolerates a null inputBox.
		/// </summary>
		private void tb_Click(object sender, EventArgs e)                    // нажали на 1-е, 2-е, 3-е колонки
		{ 
			CustomLabelTextBox.checkGotFocus = false;
			if (CustomLabelTextBox.TextBoxGotFocus && inputBox != null)       // если установлен флаг, то есть на пункт TextBox done на клавиатуре
			{
				dotIsClicked();                                              // проверяем нажатие точки для того,
				if (inputBox.SelectionLength > 0) inputBox.SelectedText = ScanCode(((CustomButton)sender).KeyCode);
				else 
				{
				    // A field that does not start with 0, or that already holds a separator, gets
				    // the key appended at the end.
				    if (inputBox.Text.Length > 0)
				   {
					if (!((inputBox.Text[0].ToString() == "0") && !DotClicked))
					{
						inputBox.Text += ScanCode(((CustomButton)sender).KeyCode);   
						return;
					}
				   }
					// Reached for an empty field, or one starting with 0 and no separator. Here
					// the key goes in at the caret instead of at the end.
					inputBox.SelectedText = ScanCode(((CustomButton)sender).KeyCode);
				}
			}
		}
		/// <summary>
		/// Every code other than DOT is written as its integer value, so each digit member of
		/// CustomButton.KBDCode must equal its digit.
		/// </summary>
		private string ScanCode(CustomButton.KBDCode code)                  //  "считывание" кода кнопки
		{
			string sCode = "";
			switch (code)
			{
				case CustomButton.KBDCode.DOT :
				 {
					  if (onlyDotClicked)
					   { 
						 sCode = "0";
						 // Uses devNFI, not the fixed en-US Config.NFI, because double.Parse in
						 // CustomLabelTextBox uses the current culture and must accept the result.
						 sCode += Config.devNFI.NumberDecimalSeparator;
					   }
					  else sCode = Config.devNFI.NumberDecimalSeparator;
				 }
				break;
				default : sCode = ((int)code).ToString();
				 break;
			}
			
			return sCode;
		}
        #endregion
		#region BaseClass
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}
		#endregion
        #region Events
        /// <summary>
        /// Clears only checkGotFocus. TextBoxGotFocus is left as it is.
        /// </summary>
        private void tb_GotFocus(object sender, EventArgs e)                           // для кнопок невозможно GotFocus
		{
			CustomLabelTextBox.checkGotFocus = false;
		}
        #endregion
    }
}
