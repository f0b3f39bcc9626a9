/*
 * Draws one 40x60 page with known pixels, switches it through every image effect menu in turn, and
 * checks each result at fixed points against values worked out by hand. Expect compares one pixel
 * with a per-channel tolerance and names the effect and point in the message. The dislight and
 * pastel targets come from FormView's own RGB and HSI conversions, so those checks hold the menu
 * to the same conversions. The dot checks show what each neighbourhood filter does to a single
 * white pixel among grey ones.
 */
using System;
using System.Drawing;
using System.IO;
using NUnit.Framework;

namespace ComicBrowser.Tests
{
	[TestFixture]
	public class EffectTests : Fixture
	{
		// left half grey (100) with a white dot at (10,30), right half (200,100,50) with a black dot at (30,50)
		static readonly Point dot = new Point(10, 30), beside = new Point(11, 30), grey = new Point(5, 5), colour = new Point(30, 10), black = new Point(30, 50);

		/// <summary>
		/// The tolerance widens each channel's range on both sides; 0 demands an exact value.
		/// </summary>
		static void Expect(Bitmap shown, Point at, int r, int g, int b, string effect, int tolerance = 0)
		{
			Color c = shown.GetPixel(at.X, at.Y);
			string message = effect + " at " + at + ": " + c;
			Assert.That(c.R, Is.InRange(r - tolerance, r + tolerance), message);
			Assert.That(c.G, Is.InRange(g - tolerance, g + tolerance), message);
			Assert.That(c.B, Is.InRange(b - tolerance, b + tolerance), message);
		}

		[Test]
		public void EveryEffectChangesThePixelsByItsRule()
		{
			string file = Pages.Drawn(40, 60, Color.FromArgb(100, 100, 100), g =>
			{
				// The right half, x 20 to 39, covers the colour and black test points; the left
				// half keeps the 100 grey background.
				g.FillRectangle(new SolidBrush(Color.FromArgb(200, 100, 50)), 20, 0, 20, 60);
				g.FillRectangle(Brushes.White, dot.X, dot.Y, 1, 1);
				g.FillRectangle(Brushes.Black, black.X, black.Y, 1, 1);
			});
			FormView view = Viewer.Open(file);
			try
			{
				// Each effect appears to apply to the loaded page rather than to the last result,
				// since every check is worked from the original values.
				Reflect.Click(view, "menuEffectNone_Click");
				Bitmap shown = Viewer.Shown(view);
				Expect(shown, colour, 200, 100, 50, "none");
				Expect(shown, dot, 255, 255, 255, "none");

				Reflect.Click(view, "menuEffectLightup_Click");
				// Lightup adds 25 to each channel: 200, 100, 50 becomes 225, 125, 75. Lightdown
				// subtracts 25.
				Expect(Viewer.Shown(view), colour, 225, 125, 75, "lightup", 1);
				Reflect.Click(view, "menuEffectLightdown_Click");
				Expect(Viewer.Shown(view), colour, 175, 75, 25, "lightdown", 1);
				Reflect.Click(view, "menuEffectNegaPosi_Click");
				// Each channel becomes 255 minus itself: 255 − 200 = 55, 255 − 100 = 155, 255 − 50
				// = 205.
				Expect(Viewer.Shown(view), colour, 55, 155, 205, "negaposi", 1);
				Expect(Viewer.Shown(view), dot, 0, 0, 0, "negaposi");
				Expect(Viewer.Shown(view), black, 255, 255, 255, "negaposi");

				// luminance y = 0.299 R + 0.587 G + 0.114 B
				Reflect.Click(view, "menuEffectGray_Click");
				// 0.299·200 + 0.587·100 + 0.114·50 = 124.2, cut to 124.
				Expect(Viewer.Shown(view), colour, 124, 124, 124, "gray");
				// brighter than the average brightness: white, else black
				Reflect.Click(view, "menuEffectTwovalue_Click");
				Expect(Viewer.Shown(view), colour, 255, 255, 255, "twovalue");
				// The page is almost all 100 grey and 124-luminance colour, so its mean lies
				// between them: the colour turns white and the grey black.
				Expect(Viewer.Shown(view), grey, 0, 0, 0, "twovalue");
				// sepia tones of y: R 240/255, G 200/255, B 145/255
				Reflect.Click(view, "menuEffectSepia_Click");
				// From y = 124: 124·240/255 = 116.7, 124·200/255 = 97.3 and 124·145/255 = 70.5,
				// each cut down.
				Expect(Viewer.Shown(view), colour, 116, 97, 70, "sepia");
				// the neighbours' sums cut to steps of 150 (R), 350 (G), 500 (B), over 8
				Reflect.Click(view, "menuEffectCutcolor_Click");
				// The eight neighbours sum to 1600, 800 and 400. Cut to steps: 1500, 700 and 0.
				// Over 8: 187, 87 and 0.
				Expect(Viewer.Shown(view), colour, 187, 87, 0, "cutcolor");

				int h, s, i, r, g, b;
				// The expected dislight colour keeps hue and saturation and turns intensity to 255
				// minus it; pastel instead sets intensity to 255.
				FormView.RGBtoHSI(200, 100, 50, out h, out s, out i);
				FormView.HSItoRGB(h, s, 255 - i, out r, out g, out b);
				Reflect.Click(view, "menuEffectDislight_Click");
				Expect(Viewer.Shown(view), colour, r, g, b, "dislight");
				// For grey, inverting intensity gives 255 − 100 = 155 in every channel.
				Expect(Viewer.Shown(view), grey, 155, 155, 155, "dislight");
				FormView.HSItoRGB(h, s, 255, out r, out g, out b);
				Reflect.Click(view, "menuEffectPastel_Click");
				Expect(Viewer.Shown(view), colour, r, g, b, "pastel");

				// the white dot among its eight grey neighbours
				Reflect.Click(view, "menuEffectCloud2_Click");
				// Cloud2 gives each pixel the mean of its eight neighbours: at the dot all eight
				// are 100, and beside it (7·100 + 255)/8 = 119.4 becomes 119.
				Expect(Viewer.Shown(view), dot, 100, 100, 100, "cloud2");
				Expect(Viewer.Shown(view), beside, 119, 119, 119, "cloud2");
				Reflect.Click(view, "menuEffectCloud1_Click");
				// Cloud1 averages the pixel with its neighbours' mean: (255 + 100)/2 = 177 at the
				// dot, (100 + 119.4)/2 = 109 beside it.
				Expect(Viewer.Shown(view), dot, 177, 177, 177, "cloud1");
				Expect(Viewer.Shown(view), beside, 109, 109, 109, "cloud1");
				Reflect.Click(view, "menuEffectSharp1_Click");
				Expect(Viewer.Shown(view), dot, 255, 255, 255, "sharp1");
				// Sharp1 gives 2·100 − 109 = 91 beside the dot, while at the dot the result is
				// held at 255.
				Expect(Viewer.Shown(view), beside, 91, 91, 91, "sharp1");
				Reflect.Click(view, "menuEffectSharp2_Click");
				// Sharp2 gives 2·100 − 119 = 81, pushing away from the eight-neighbour mean.
				Expect(Viewer.Shown(view), beside, 81, 81, 81, "sharp2");
				Reflect.Click(view, "menuEffectUnnoise2_Click");
				// The unnoise filters give the same dot values as cloud2 and cloud1.
				Expect(Viewer.Shown(view), dot, 100, 100, 100, "unnoise2");
				Reflect.Click(view, "menuEffectUnnoise1_Click");
				Expect(Viewer.Shown(view), dot, 177, 177, 177, "unnoise1");
			}
			finally { Viewer.Close(view); }
		}
	}
}
