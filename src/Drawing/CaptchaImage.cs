/*
 * Renders a captcha bitmap in three layers: a cross-hatched background, then each character of the
 * text drawn as a path in its own equal-width slot, and finally random curves over everything. For
 * each character, a font family is picked at random from the list and sized to fit the slot, and
 * the glyph path is perspective-warped before being filled with a hatch brush. GenerateImage owns
 * the Graphics and calls the helpers in that order; the helpers only draw onto the Graphics or
 * GraphicsPath they are given. All random values come from RandomHelper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Quasaren.Core.Drawing.Models.Entities;
using Quasaren.Core.Helper;

namespace Quasaren.Core.Drawing
{
	public class CaptchaImage
	{
		public Bitmap GenerateImage( string text , int width , int height , FontFamilyEntityList fontFamily )
		{
			// The caller receives this bitmap and must dispose it; only the Graphics, brushes and
			// format are disposed here.
			Bitmap result = new Bitmap ( width , height , PixelFormat.Format32bppArgb );
            using ( Graphics g = Graphics.FromImage ( result ) )
            {
				g.SmoothingMode = SmoothingMode.AntiAlias;
				Rectangle rec = new Rectangle ( 0 , 0 , width , height );
				using ( HatchBrush brush = new HatchBrush ( HatchStyle.Cross , Color.LightBlue , Color.AliceBlue ) )
				{
					g.FillRectangle ( brush , rec );
				} 
				using ( StringFormat format = new StringFormat () )
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;

					DrawRandomStyleText ( g , text , fontFamily , rec , format );
				}
				// Curves are drawn last so they cross over the glyphs; the arguments are the
				// bounds handed to RandomHelper for 16 to 20 curves of 3 to 5 points, with steps
				// of up to 15 pixels.
				DrawRandomCurve ( Color.FromArgb ( 0 , 0 , 57 ) , g , 16 , 20 , 3 , 5 , 15 , rec.Width , rec.Height );
			}

			return result;
		}

		void DrawRandomCurve( Color color , Graphics g , int minCurve , int maxCurve , int minPoint , int maxPoint , int maxPixelSize , int width , int height )
		{
			int curveCount = RandomHelper.Next( minCurve , maxCurve );
			for ( int j = 0; j < curveCount; j++ )
			{
				using ( Pen curvePen = new Pen ( color , RandomHelper.Next( 0 , 2 ) ) )
				{
					int x = RandomHelper.Next( width );
					int y = RandomHelper.Next( height );
					float tension = 0.9f;
					int pointCount = RandomHelper.Next( minPoint , maxPoint );
					List<Point> points = new List<Point>();
					points.Add ( new Point ( x , y ) );
					for ( int k = 1; k < pointCount; k++ )
					{
						// Each point steps from the previous one by
						// RandomHelper.Next(maxPixelSize) on both axes, so a curve is a short
						// chain of small jumps from a random start, drawn as a cardinal spline
						// with tension 0.9.
						Point tempPoint = new Point ( x + RandomHelper.Next ( maxPixelSize ) , y + RandomHelper.Next ( maxPixelSize ) );
						points.Add ( tempPoint );
						x = tempPoint.X;
						y = tempPoint.Y;
					}
					g.DrawCurve ( curvePen , points.ToArray () , tension );
					g.Flush ();
				}
			}
		}

		void DrawRandomStyleText ( Graphics g , string text , FontFamilyEntityList fontFamilies , Rectangle rec , StringFormat format )
		{
			// Each character gets an equal slot, e.g. a width of 200 and 5 characters give
			// 40-pixel slots, with any remainder left blank at the right; the text must be
			// non-empty, since a zero length makes this division throw.
			int characterSize = rec.Width / text.Length;
			for ( int i = 0; i < text.Length; i++ )
			{
				using ( GraphicsPath path = new GraphicsPath () )
				{
					Rectangle characterRect = new Rectangle ( characterSize * i , 0 , characterSize , rec.Height );
					string fontFamily = fontFamilies[RandomHelper.Next(0 , fontFamilies.Count )].FontFamily;
					using ( Font bestFont = FindTheBestFontSize ( text[i].ToString () , fontFamily , FontStyle.Bold , characterRect , g ) )
					{
						DrawRandomCharacterStyle ( text[i] ,
							bestFont ,
							1 ,
							characterRect ,
							format ,
							path );
					}
					// Only the first corner of the target quadrilateral is random; the other three
					// match the slot's corners, so the glyph is skewed from its top-left corner.
					PointF[] warpPoints = new PointF[]{
					new PointF ( RandomHelper.Next ( characterRect.X ) , RandomHelper.Next ( characterRect.Y ) ) ,
					new PointF ( characterRect.X + characterRect.Width , characterRect.Y ) , 
					new PointF ( characterRect.X , characterRect.Y + characterRect.Height ),
					new PointF ( characterRect.X + characterRect.Width ,characterRect.Y + characterRect.Height )
					};
						
					using ( Matrix matrix = new Matrix () )
					{
						matrix.Translate ( 0f , 0f );
						path.Warp ( warpPoints , characterRect , matrix , WarpMode.Perspective , 0 );
					}
					using ( HatchBrush brush = new HatchBrush ( HatchStyle.DiagonalCross , Color.Blue , Color.FromArgb ( 0 , 0 , 57 ) ) )
					{
						g.FillPath ( brush , path );
					}
				}
			}
		}

		Font FindTheBestFontSize ( string text , string fontFamily , FontStyle style , Rectangle recToFont , Graphics g )
		{
			SizeF size;
			// Starts one above the slot height because the loop decrements first, so the first
			// size tried equals the height; e.g. a height of 50 tries 50, 49 and so on until the
			// measured width fits the slot. The font returned belongs to the caller.
			float emSize = recToFont.Height + 1;
			Font font = null;
			do
			{
				// A font too wide for the slot is released before the next, smaller one.
				if ( font != null )
					font.Dispose ();
				emSize--;
				font = new Font ( fontFamily , emSize , style );
				size = g.MeasureString ( text , font );
			} while ( size.Width > recToFont.Width );
			return font;
		}

		void DrawRandomCharacterStyle ( char c , Font font , int fontStyle , Rectangle rect , StringFormat format , GraphicsPath path )
		{
			// The int style passed in is 1, which is FontStyle.Bold; only the family and size are
			// taken from the font.
			path.AddString ( c.ToString () , font.FontFamily , fontStyle , font.Size , rect , format );
		}

	}
}
