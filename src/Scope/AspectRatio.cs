/*
 * Holds a width and height pair plus a cached float ratio of width over height, recomputed
 * whenever either side is set; ToString prints them as "W:H".
 */
using System;

using Scope.Publishing;

namespace Scope
{
	[Serializable]
	public class AspectRatio
	{
		private float _ratio;
		private int _width;
		private int _height;

		public AspectRatio()
		{
		}

		public AspectRatio(int width, int height)
		{
			this.Width = width;
			this.Height = height;
			this.ResetRatio();
		}

		public float Ratio
		{
			get
			{
				return this._ratio;
			}
			set
			{
				this._ratio = value;
			}
		}

		[WorkLinkPublish]
		public int Width
		{
			get
			{
				return this._width;
			}
			set
			{
				this._width = value;
				this.ResetRatio();
			}
		}

		[WorkLinkPublish]
		public int Height
		{
			get
			{
				return this._height;
			}
			set
			{
				this._height = value;
				this.ResetRatio();
			}
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", this.Width, this.Height);
		}

		/// <summary>
		/// Float division never throws: 16 by 9 gives about 1.778, a zero height gives infinity,
		/// and zero by zero gives NaN.
		/// </summary>
		private void ResetRatio()
		{
			this.Ratio = (float)this.Width / (float)this.Height;
		}
	}
}
