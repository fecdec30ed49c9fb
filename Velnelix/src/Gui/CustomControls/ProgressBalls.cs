using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// Summary description for ProgressBalls.
	/// </summary>
	public class ProgressBalls : System.Windows.Forms.Panel
	{
		private int val;		

		private int min;
		private int max = 100;

		private int balldia = 12;
		private int ballspacing = 3;

		public ProgressBalls()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.adjustComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.ProgressBar;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Size = new System.Drawing.Size(400,12);
		}
		#endregion


		private void adjustComponent() 
		{

			// Turn on doublebuffering 
			this.SetStyle(ControlStyles.DoubleBuffer,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true); 

		this.SizeChanged += new EventHandler(this.repaint);				

		} //END adjustComponents
		#region SingleProperty Helpers
		
		[DefaultValue(0)]
		[Description("Sets or gets the current progress value.")]
		[Category("Demo Custom Properties")]

		public int ProgressValue		{
					get {
							return val;
						}
					set {
							// A value outside min..max is not rejected; it shows as full (max).
							if(value <= max && value >= min) {
									val = value;
									Invalidate();
								} else {
								val = max;
								Invalidate();
								}
						}
					}

	    #endregion

		private void repaint(object sender,EventArgs e)
		{
		this.Invalidate();
		}

		/// <summary>
		/// Values are set directly with no range check. max must differ from min, or OnPaint
		/// divides by zero.
		/// </summary>
		public void setDefaultValues(int v, int mx,int mn, int dia, int spc)
		{
			val = v;
			max = mx; 
			min = mn;
			balldia = dia;
			ballspacing = spc;

			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) 
		{   
			
			int i;
			Graphics g=e.Graphics;

			// Dynamically sets height of panel. 
			int width = this.Size.Width; 
			
			// Forces the height to the ball diameter plus 2, which raises SizeChanged and another
			// repaint.
			this.Size = new Size(width,balldia+2);

			int totalBalls; //Totalt antall baller x-retning
			int ballsWidth; // - || - bredde
			int x0; // offset.
			int rild;
			int ball;
			// Balls that fit after a 4 px border. Example: width 400, dia 12, spacing 3 gives
			// (400+3-4)/15 = 26.
			totalBalls = (width + ballspacing - 4) / (balldia + ballspacing);
			ballsWidth = totalBalls*balldia+4; 
			//Sum av alle baller diameter + mellomrom
			if(totalBalls>1)
				ballsWidth = ballsWidth+(totalBalls-1)*ballspacing;
			// Centres the row. Example: 26 balls take 26*12+4+25*3 = 391, so x0 = (400-391)/2+2 =
			// 6.
			x0 = (width - ballsWidth) / 2 + 2;
			// 2 er dobbeltborders
			int y0 = 1;  // Vertikal posisjon.

			// Number of filled balls. Example: val 50 of 0..100 with 26 balls gives 13.
			rild = (val - min)*totalBalls/(max-min); // Finner hvor langt ballene skal fylles

			// At an exact boundary (val at min or max) the ball at index rild is drawn in border
			// colour; otherwise it gets the fill colour as a partial ball.
			if(((val-min) % (max-min)) == 0) // Haandterer grenseverdier. Når min < x < max
				ball = 0;
			else
				ball = 1;

			Pen pen;
			for(i=0;i<totalBalls;i++) {

				if(i < rild) {
					pen = new Pen(ResourcesManager.ProgressBallsBorderColor);
					} else if(i > rild) {
					pen = new Pen(ResourcesManager.ProgressBallsEmptyColor);
					}
				else 
				{ // Halvfyllt ball - Følger ikke min/max verdier.
					if(ball == 1)
					{ 
						pen = new Pen(ResourcesManager.ProgressBallsFillColor);
					}
					else
					{
						pen = new Pen(ResourcesManager.ProgressBallsBorderColor);
					}
				}
			
				g.FillEllipse(pen.Brush, i * (balldia + ballspacing) + x0, y0, balldia-1, balldia-1);

				// Draws the border of the ball
			pen = new Pen(ResourcesManager.ProgressBallsBorderColor);
			g.DrawEllipse(pen,i * (balldia + ballspacing) + x0, y0, balldia-1, balldia-1);
			}
			base.OnPaint(e);
		} // END OnPaint

	}
}
