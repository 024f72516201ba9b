/*
 * Draws a single on/off indicator control as a square or circle, inside an optional border and
 * above or below an optional caption, with ON/OFF text laid over it. OnPaint renders everything
 * into a PaintBuffer whose bitmap is kept in m_bitmap between paints. OnResize disposes that
 * bitmap so the next paint builds one of the new size. Property setters store their value and call
 * Refresh, except Value, which only invalidates the lamp area last computed by OnPaint.
 * CalculateCaptionRectangle and DrawText are helpers that OnPaint calls while it carves the client
 * area down to the lamp.
 */
using System;
using System.Drawing; 
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
namespace Dratalin.HMI{
	/// <summary>
	/// Summary description for Led.
	/// </summary>
	public class Led : System.Windows.Forms.Control
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Current state; while painting it chooses between the on and off colours and between
		/// m_onText and m_offText.
		/// </summary>
		private bool m_value;
		private System.Drawing.Color m_colorOn;
		private System.Drawing.Color m_colorOff;
		private Caption m_caption;
		private TextDisplay m_onText;
		private TextDisplay m_offText;

		protected BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
		protected Color m_BorderColor = Color.Black;
		protected Color m_BorderShadowColor = Color.LightGray;
		protected short m_BorderSize = 1;
		/// <summary>
		/// Lamp area left after the border and caption are removed. It is set on every paint before
		/// squaring, and Value invalidates only this area; it is Rectangle.Empty until the first
		/// paint.
		/// </summary>
		protected Rectangle m_LedRectangle = Rectangle.Empty;
		protected Shape m_Shape = Shape.Rectangular;
		
		#region Led Constructor
		/// <summary>
		/// Initialisation of Led Class
		/// </summary>
		public Led()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The lamp is dark red when off and red when on.
			m_colorOff = Color.DarkRed;
			m_colorOn = Color.Red;

			m_caption = new Caption();
			m_caption.Placement = CaptionPlacement.Top;
			// Text over the lit lamp is black and text over the unlit lamp is white; each has its
			// own Arial 8 font instance.
			m_onText = new TextDisplay(false, "ON", new Font("Arial", 8, FontStyle.Regular), Color.Black);
			m_offText = new TextDisplay(false, "OFF", new Font("Arial", 8, FontStyle.Regular), Color.White);
		}
		#endregion

		#region Dispose Led
		/// <summary>
		/// Clean up all resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components and the cached paint bitmap are released only on an explicit Dispose, not
			// from the finalizer path.
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (m_bitmap != null)
				{
					m_bitmap.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		#region Led Paint
		/// <summary>
		/// Left empty so the base class does not erase the background first; OnPaint fills the
		/// whole client rectangle itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		/// <summary>
		/// Created on the first paint and reused afterwards; m_bitmap holds its current bitmap.
		/// </summary>
		internal PaintBuffer m_paintBuffer;
		/// <summary>
		/// Set by OnResize or by the first paint. While it is false, the first paint forces the
		/// default 50x50 size.
		/// </summary>
		protected bool m_sizeInit = false;
		protected System.Drawing.Bitmap m_bitmap = null;

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!m_sizeInit)
			{ //default size
				this.Size = new System.Drawing.Size(50, 50);
				m_sizeInit = true;
			}
			System.Drawing.Rectangle rectangle = this.ClientRectangle;
			// The first paint creates the buffer and keeps its bitmap. After a resize m_bitmap is
			// null, so Init builds a bitmap for the current client size and that bitmap is cached
			// again; otherwise the cached bitmap is reused.
			if (m_paintBuffer == null)
			{
				m_paintBuffer = new PaintBuffer(e, this.ClientRectangle);
				m_bitmap = m_paintBuffer.Bitmap;
			}
			if (m_bitmap == null)
			{
				m_paintBuffer.Init(e.Graphics, this.ClientRectangle);
				m_bitmap = m_paintBuffer.Bitmap;
			}
			else
			{
				m_paintBuffer.Init(e, this.ClientRectangle, m_bitmap);
			}

			Graphics g = m_paintBuffer.Graphics;
			SolidBrush brush = new SolidBrush(this.BackColor);
				
			try
			{
				g.FillRectangle(brush, rectangle);
				
				System.Drawing.Rectangle frame = rectangle;
				System.Drawing.Rectangle ledRectangle = rectangle;
				// The top and left edges use BorderColor, and the bottom and right edges use
				// BorderShadowColor for Fixed3D or BorderColor otherwise. The lamp area then
				// shrinks by BorderSize on every side, so 50x50 with size 1 becomes (1,1,48,48).
				if (m_BorderStyle != BorderStyle.None)
				{
					brush.Color = m_BorderColor;
					g.FillRectangle(brush, frame.Left, frame.Top, frame.Width, m_BorderSize);
					g.FillRectangle(brush, frame.Left, frame.Top, m_BorderSize, frame.Height);
						
					//Change the step on what should be the shadowcolour
					if (m_BorderStyle == BorderStyle.Fixed3D)
					{
						brush.Color = m_BorderShadowColor;
					}
						
					g.FillRectangle(brush, frame.Left, frame.Bottom - m_BorderSize, frame.Width, m_BorderSize);
					g.FillRectangle(brush, frame.Right - m_BorderSize, frame.Top + m_BorderSize, m_BorderSize, frame.Height - m_BorderSize);
					ledRectangle.Inflate(-m_BorderSize, -m_BorderSize);
				}

				// The caption strip is cut off the lamp area. With Top placement the area also
				// moves down by the strip height so it starts under the caption.
				if(this.m_caption.Visible)
				{
					m_caption.Rectangle = CalculateCaptionRectangle(g, ledRectangle);
					m_caption.Draw(g, m_caption.Rectangle);
					ledRectangle.Height -= m_caption.Rectangle.Height;
					if (m_caption.Placement == CaptionPlacement.Top)
					{
						ledRectangle.Offset(0, m_caption.Rectangle.Height);
					}
				}
				
				// Stored before squaring so that Value invalidates the whole area between the
				// border and the caption.
				m_LedRectangle = ledRectangle;
								
				//Now adjust for "square" drawing setting bitmap up
				if (ledRectangle.Width > ledRectangle.Height)
				{
					ledRectangle.Width = ledRectangle.Height;
				} 
				else if(rectangle.Height > ledRectangle.Width) 
				{
					ledRectangle.Height = ledRectangle.Width; 					
				}
				ledRectangle.Inflate( - (int)(ledRectangle.Width * .1), - (int)(ledRectangle.Width * .1));
				// Centre horizontally in the client area by moving half the difference of the two
				// paddings: a left padding of 10 and a right padding of 50 give an offset of 20,
				// leaving 30 on each side.
				int xPaddingFromLeft = ledRectangle.Left - base.ClientRectangle.Left;
				int xPaddingFromRight = base.ClientRectangle.Right - ledRectangle.Right;
				if (xPaddingFromLeft != xPaddingFromRight)
				{
					ledRectangle.Offset((xPaddingFromRight - xPaddingFromLeft)/2, 0);
				}

				Pen pen = new Pen(m_BorderColor);
				// Circular: an outline in BorderColor, then a shadow-coloured disc shifted one
				// pixel right, then the state-colour disc shifted back and shrunk by one pixel, so
				// the shadow shows along the right edge.
				if (m_Shape == Shape.Circular)
				{
					g.DrawEllipse(pen, ledRectangle);
					pen.Dispose();
					ledRectangle.Offset( +1, 0);
					brush.Color = m_BorderShadowColor;
					g.FillEllipse(brush, ledRectangle);
					if (m_value)
					{
						brush.Color = m_colorOn;
					} 
					else 
					{
						brush.Color = m_colorOff;
					}
					ledRectangle.Offset( -1, 0);
					ledRectangle.Inflate(-1, -1);
					g.FillEllipse(brush, ledRectangle);
				}
				else
				{
					// Rectangular: bevel lines in BorderColor on the top and left and in
					// BorderShadowColor on the bottom and right, then the state colour fills the
					// area inside them.
					g.DrawLine(pen, ledRectangle.Left, ledRectangle.Top, ledRectangle.Right - 1, ledRectangle.Top);
					g.DrawLine(pen, ledRectangle.Left, ledRectangle.Top, ledRectangle.Left, ledRectangle.Bottom - 1);
					pen.Color = m_BorderShadowColor;
					g.DrawLine(pen, ledRectangle.Left, ledRectangle.Bottom - 1, ledRectangle.Right - 1, ledRectangle.Bottom - 1);
					g.DrawLine(pen, ledRectangle.Right - 1, ledRectangle.Top + 1, ledRectangle.Right - 1, ledRectangle.Bottom - 1);
					pen.Dispose();
					ledRectangle.Inflate(-1, -1);
					if (m_value)
					{
						brush.Color = m_colorOn;
					} 
					else 
					{
						brush.Color = m_colorOff;
					}
					g.FillRectangle(brush, ledRectangle);
				}
				// The text is centred in the filled lamp area, after that area has been shrunk
				// above.
				DrawText(g, ledRectangle);
			}
			catch
			{
				// Any exception while drawing leaves the control blank in BackColor rather than
				// half drawn; Flush still runs afterwards.
				brush.Color = this.BackColor;
				g.FillRectangle(brush, this.ClientRectangle);
			}
			brush.Dispose();
			m_paintBuffer.Flush(false);
		}
		#endregion

		#region Led Resize
		/// <summary>
		/// Recalculate positions and sizes on a Led Resize
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// Any resize to a size other than 200x200 marks the size as set, so the first paint
			// will not force 50x50.
			if (this.Height != 200 || this.Width != 200)
			{
				m_sizeInit = true;
			}
			// The cached bitmap has the old size; dropping it makes the next paint create a new
			// one.
			if (m_bitmap != null)
			{
				m_bitmap.Dispose();
			}
			m_bitmap = null;
			base.OnResize (e);
			Refresh();
		}

		#endregion

		#region Led properties
		public BorderStyle BorderStyle
		{
			get 
			{
				return m_BorderStyle;
			}
			set 
			{
				m_BorderStyle = value;
				Refresh();
			}
		}

		public Color BorderColor 
		{
			get 
			{
				return m_BorderColor;
			}
			set 
			{
				m_BorderColor = value;
				Refresh();
			}
		}

		public Color BorderShadowColor 
		{
			get 
			{
				return m_BorderShadowColor;
			}
			set 
			{
				m_BorderShadowColor = value;
				Refresh();
			}
		}

		public short BorderSize 
		{
			get 
			{
				return m_BorderSize;
			}
			set 
			{
				m_BorderSize = value;
				Refresh();
			}
		}

		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				// Passes the ratio of the new size to 9 points to GraphicsHelper, so 12 pt gives
				// 1.333; this setter does not repaint.
				GraphicsHelper.SetFontRatio(base.Font.Size / 9d);
			}
		}

		public Color CaptionColor 
		{
			get 
			{
				return m_caption.Color;
			}
			set 
			{
				m_caption.Color = value;
				Refresh();
			}
		}

		public Font CaptionFont 
		{
			get 
			{
				return m_caption.Font;
			}
			set 
			{
				m_caption.Font = value;
				Refresh();
			}
		}

		public CaptionPlacement CaptionPlacement 
		{
			get 
			{
				return m_caption.Placement;
			}
			set 
			{
				m_caption.Placement = value;
				Refresh();
			}
		}

		public string CaptionText 
		{
			get 
			{
				return m_caption.Text;
			}
			set 
			{
				m_caption.Text = value;
				Refresh();
			}
		}

		public bool CaptionVisible 
		{
			get 
			{
				return m_caption.Visible;
			}
			set 
			{
				m_caption.Visible = value;
				Refresh();
			}
		}

		public Shape Shape 
		{
			get 
			{
				return m_Shape;
			}
			set 
			{
				m_Shape = value;
				Refresh();
			}
		}

		public bool Value 
		{
			get 
			{
				return m_value;
			}
			set 
			{ 
				m_value = value; 
				// Unlike the other setters this does not call Refresh; the repaint request covers
				// only m_LedRectangle.
				base.Invalidate(m_LedRectangle);
			}
		}
        
		public Color OnColor 
		{
			get 
			{
				return m_colorOn;
			}
			set 
			{
				m_colorOn = value;
				Refresh();
			}
		}

		public Color OffColor 
		{
			get 
			{
				return m_colorOff;
			}
			set 
			{
				m_colorOff = value;
				Refresh();
			}
		}

		public TextDisplay OnText 
		{
			get 
			{
				return m_onText;
			}
			set 
			{
				m_onText = value;
				Refresh();
			}
		}

		public TextDisplay OffText 
		{
			get 
			{
				return m_offText;
			}
			set 
			{
				m_offText = value;
				Refresh();
			}
		}
		#endregion

		#region Led Drawing
		/// <summary>
		/// The strip is the full width of the given area and the measured text height plus 2 pixels
		/// high. Top placement moves it one pixel below the area top; Bottom placement puts its
		/// bottom at the area bottom and then moves it one pixel up. Text 13 px high in (1,1,48,48)
		/// at Bottom gives Y = 49 - 15 - 1 = 33.
		/// </summary>
		protected Rectangle CalculateCaptionRectangle(Graphics g, Rectangle clientRectangle) 
		{
			System.Drawing.SizeF sizeText = GraphicsHelper.GetLabelSize(g, m_caption.Text, m_caption.Font);
			int captionHeight = (int)(sizeText.Height) + 2;
			Rectangle rc = Rectangle.Empty;
			rc.X = clientRectangle.X;
			rc.Y = clientRectangle.Y;
			rc.Width = clientRectangle.Width;
			if (m_caption.Placement == CaptionPlacement.Top) 
			{
				rc.Offset(0, 1);
			} 
			else 
			{
				rc.Y = clientRectangle.Bottom - captionHeight;
				rc.Offset(0, -1);
			}
			rc.Height = captionHeight;
			return rc;
		}

		/// <summary>
		/// Picks the on or off text from m_value; a hidden text draws nothing.
		/// </summary>
		protected void DrawText(Graphics g, Rectangle textRectangle) 
		{
			if (m_value) 
			{
				if (m_onText.Visible) 
				{
					System.Drawing.SizeF sizeText = GraphicsHelper.GetLabelSize(g, m_onText.Text, m_onText.Font);
					int height = (int)(sizeText.Height);
					// Inflating by half the negative height difference shrinks the rectangle
					// around its centre to about the text height: a height of 40 and text of 13
					// give (13 - 40) / 2 = -13, so 14 pixels remain.
					textRectangle.Inflate(0, (height-textRectangle.Height)/2);
					m_onText.Draw(g, textRectangle);
				}
			} 
			else 
			{
				if (m_offText.Visible) 
				{
					int height = (int)GraphicsHelper.GetLabelSize(g, m_offText.Text, m_offText.Font).Height;
					textRectangle.Inflate(0, (height-textRectangle.Height)/2);
					m_offText.Draw(g, textRectangle);
				}
			}
		}
		#endregion
	}
}
