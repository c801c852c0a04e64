/*
 * Immutable start and end left/top coordinates for an animated move, set once through the
 * constructor.
 */
namespace Devart.ReviewAssistant.View
{
	public class AnimatedLocation
	{
		public AnimatedLocation(double fromLeft, double toLeft, double fromTop, double toTop)
		{
			FromLeft = fromLeft;
			ToLeft = toLeft;
			FromTop = fromTop;
			ToTop = toTop;
		}

		public double FromLeft { get; private set; }

		public double ToLeft { get; private set; }

		public double FromTop { get; private set; }

		public double ToTop { get; private set; }
	}
}
