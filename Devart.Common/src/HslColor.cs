/*
 * Converts a System.Drawing.Color into hue, saturation and luminosity, each stored as a float from
 * 0 to 1 with alpha carried along, and converts back with ToColor; the properties let callers
 * change a component between the two steps.
 */
using System;
using System.Drawing;

namespace Devart.Common
{
/// <summary>
/// Converts colors between RGB and HSL color spaces.
/// </summary>
public struct HslColor
{
	float _H, _S, _L;
	int _A;

	public HslColor(Color color)
	{
		const Byte byteMaximum = 255;
		Single floatMaximum = byteMaximum;

		float r = color.R / floatMaximum;
		float g = color.G / floatMaximum;
		float b = color.B / floatMaximum;

		float max = Math.Max(r, Math.Max(g, b));
		float min = Math.Min(r, Math.Min(g, b));
		float delta = max - min;

		// For pure red (255, 0, 0): max is 1 and min is 0, so l is 0.5 and s is 1 / (2 - 1 - 0) =
		// 1; dr is 0.5, dg and db are 1/6 + 0.5, and h is db - dg = 0. Hue is a fraction of a full
		// turn, so pure green comes out as 1/3.
		float l = (max + min) / 2;
		float h, s;

		if (delta == 0) // No chroma
		{
			h = 0;// Gray
			s = 0.0f;// (0 - 1) Saturation.
		}
		else
		{
			// Chroma

			//Set Saturation
			if (l < 0.5)
			{
				s = delta / (max + min);// (0 - 1)
			}
			else
			{
				s = delta / (2 - max - min); // (0 - 1)
			}

			//Modular arithmetic no negative modulous.
			float deltaScaled = delta * 6;
			float dr = ((max - r) / deltaScaled) + 0.5f;
			float dg = ((max - g) / deltaScaled) + 0.5f;
			float db = ((max - b) / deltaScaled) + 0.5f;

			//Set Hue
			if (r == max)
			{
				h = db - dg;
			}
			else if (g == max)
			{
				h = (1.0f / 3.0f) + dr - db;
			}
			else
			{
				h = (2.0f / 3.0f) + dg - dr;
			}

			if (h < 0)
			{
				h += 1;
			}
			else if (h > 1)
			{
				h -= 1;
			}
		}

		_H = h;
		_S = s;
		_L = l;
		_A = color.A;
	}

	public float Hue
	{
		get { return _H; }
		set { _H = value; }
	}

	public float Saturation
	{
		get { return _S; }
		set { _S = value; }
	}

	public float Luminosity
	{
		get { return _L; }
		set { _L = value; }
	}

	public int Alpha
	{
		get { return _A; }
		set { _A = value; }
	}

	public Color ToColor()
	{
		// Only values above 1 are clamped; negative values pass through unchanged.
		if (_H > 1)
		{
			_H = 1;
		}

		if (_S > 1)
		{
			_S = 1;
		}

		if (_L > 1)
		{
			_L = 1;
		}

		float r, g, b;
		if (_S == 0)
		{
			r = g = b = _L;
		}
		else
		{
			float q;
			if (_L < 0.5)
				q = _L * (1 + _S);
			else
				q = _L * (1 - _S) + _S;

			float p = 2 * _L - q;
			r = HueToRGB(p, q, _H + (1.0f / 3.0f));
			g = HueToRGB(p, q, _H);
			b = HueToRGB(p, q, _H - (1.0f / 3.0f));
		}

		// The casts truncate, so a channel of 0.5 gives 127, not 128.
		return Color.FromArgb(_A, (int)(r * 255), (int)(g * 255), (int)(b * 255));
	}

	/// <summary>
	/// Maps one channel's hue offset t to a value between p and q. t is wrapped into 0..1 only
	/// once, which covers the third-of-a-turn shifts ToColor applies to a hue in 0..1.
	/// </summary>
	private float HueToRGB(float p, float q, float t)
	{
		if (t < 0)
			t += 1;

		if (t > 1)
			t -= 1;

		if ((6.0f * t) < 1)
			return p + ((q - p) * 6 * t);

		if ((2.0f * t) < 1)
			return q;

		if ((3.0f * t) < 2)
			return p + ((q - p) * (4 - (t * 6)));

		return p;
	}
}

}
