/*
 * Turns four measured lengths, one per screen corner, into a screen coordinate. MathFour sends
 * them through MathXY: DataProcessing corrects, rescales and shifts the lengths until corner pairs
 * span the screen edges and diagonal; FindCircleCircleIntersections intersects adjacent corner
 * circles into four candidate points; FindPoint_A picks one point from them. ConvertXY then maps
 * that point into offset, y-flipped pixel space. The constructor sets screen size, scale and
 * offsets from Config once, chosen by the display type, and every later step reads those fields.
 * ClickDebug runs the chain backwards from a pixel to synthetic lengths, then forwards again.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The constructor is private, so callers cannot create instances with new.
/// </summary>
public class FMath : SingletonA<FMath>
{
	/// <summary>
	/// Screen width and height in config units. All circle geometry places the four corners at
	/// (0,0), (0,_sh), (_sw,_sh) and (_sw,0).
	/// </summary>
	private double _sw;

	private double _sh;

	/// <summary>
	/// _xv and _spv are multiplied together with 1000 to scale corrected lengths in DataProcessing.
	/// ClickDebug divides by both to undo that scaling.
	/// </summary>
	private double _xv;

	private double _spv;

	/// <summary>
	/// Divisor from config units to pixel space. In display type 1 it ends up holding the vertical
	/// ratio (mn index 1 over 1920), and ClickDebug then uses that value for both axes.
	/// </summary>
	private double _pp;

	/// <summary>
	/// Screen size in pixel space (_sw/_pp and _sh/_pp). ConvertXY and ConvertPP scale by w/_sw and
	/// h/_sh.
	/// </summary>
	private double w;

	private double h;

	/// <summary>
	/// Pixel-space offsets subtracted after scaling. They are the config offsets divided by _pp.
	/// </summary>
	public double offset_x;

	public double offset_y;

	private double _sds;

	/// <summary>
	/// Full screen diagonal. DataProcessing uses it as the target for the sums of diagonal corner
	/// pairs.
	/// </summary>
	private double _sdf;

	private double _shw;

	private double _shh;

	/// <summary>
	/// Squared width and height, used in every edge formula of FindCircleCircleIntersections.
	/// </summary>
	private double _swp;

	private double _shp;

	private string _d_path;

	private double min_up;

	private double mil_up;

	private double max_up;

	/// <summary>
	/// Written by XYCrossCheck and read, through _t3, by FindCrossXY. FindCrossXY only has meaning
	/// right after a XYCrossCheck call that returned true.
	/// </summary>
	private double _t1;

	private double _t2;

	private double _t3;

	/// <summary>
	/// A value of 1 selects screen keys 5 and 6 together with mn, offset_2 and op. Any other value
	/// selects screen keys 0, 1 and 4 together with offset_1 and op1.
	/// </summary>
	private int m_nDisplayType;

	private FMath()
	{
		m_nDisplayType = SingletonA<Config>.Instance.GetValueInt("type");
		if (m_nDisplayType == 1)
		{
			_sw = SingletonA<Config>.Instance.GetValueDouble("screen", 5);
			_sh = SingletonA<Config>.Instance.GetValueDouble("screen", 6);
			double resolution = SingletonA<Config>.Instance.GetValueDouble("mn", 0);
			// Type 1 derives separate horizontal and vertical ratios from mn over 1080 and mn over
			// 1920. The second overwrites _pp, so only w and offset_x use the first. Example: mn 0
			// = 2160 gives 2.0, so an _sw of 600 gives w = 300.
			_pp = resolution / 1080.0;
			w = _sw / _pp;
			offset_x = SingletonA<Config>.Instance.GetValueDouble("offset_2", 0);
			offset_x /= _pp;
			resolution = SingletonA<Config>.Instance.GetValueDouble("mn", 1);
			_pp = resolution / 1920.0;
			h = _sh / _pp;
			offset_y = SingletonA<Config>.Instance.GetValueDouble("offset_2", 1);
			offset_y /= _pp;
		}
		else
		{
			_sw = SingletonA<Config>.Instance.GetValueDouble("screen", 0);
			_sh = SingletonA<Config>.Instance.GetValueDouble("screen", 1);
			_pp = SingletonA<Config>.Instance.GetValueDouble("screen", 4);
			w = _sw / _pp;
			h = _sh / _pp;
			offset_x = SingletonA<Config>.Instance.GetValueDouble("offset_1", 0);
			offset_x /= _pp;
			offset_y = SingletonA<Config>.Instance.GetValueDouble("offset_1", 1);
			offset_y /= _pp;
		}
		_xv = SingletonA<Config>.Instance.GetValueDouble("screen", 2);
		_spv = SingletonA<Config>.Instance.GetValueDouble("screen", 3);
		// Halves the longer side before taking the diagonal. Example: 400 by 300 gives
		// Diagonal(200, 300), about 360.6.
		if (_sw > _sh)
		{
			_sds = Diagonal(_sw * 0.5, _sh);
		}
		else
		{
			_sds = Diagonal(_sw, _sh * 0.5);
		}
		_sdf = Diagonal(_sw, _sh);
		_shw = _sw * 0.5;
		_shh = _sh * 0.5;
		_swp = _sw * _sw;
		_shp = _sh * _sh;
	}

	internal void WriteLog(string _s)
	{
	}

	/// <summary>
	/// _d must hold at least four lengths in corner order: 0 at (0,0), 1 at (0,_sh), 2 at
	/// (_sw,_sh), 3 at (_sw,0), as ClickDebug builds them.
	/// </summary>
	internal double[] MathFour(double[] _d)
	{
		double[] xy = MathXY(_d, _sdf, _sw, _sh);
		return ConvertXY(xy);
	}

	/// <summary>
	/// Example with _sw 600, w 300, _sh 400, h 200, zero offsets and type 0: the point (100, 100)
	/// has y flipped to 300, scales to (50, 150) and returns as (50, -150).
	/// </summary>
	private double[] ConvertXY(double[] _xy)
	{
		double x = _xy[0];
		double y = _sh - _xy[1];
		double scaledX = w * x / _sw;
		double scaledY = h * y / _sh;
		double resultX = scaledX - offset_x;
		double resultY = scaledY - offset_y;
		// Display type 1 also applies a fixed linear correction to x, then moves x by -2 and y by
		// +1 in pixel units.
		if (m_nDisplayType == 1)
		{
			resultX = resultX * 1.0058 + 0.0279;
			resultX -= 2.0;
			resultY += 1.0;
		}
		return new double[2] { resultX, 0.0 - resultY };
	}

	/// <summary>
	/// Per-axis version of ConvertXY: _type 0 means x, any other value means y. It has no sign flip
	/// and no type-1 nudges, and it applies the x correction for every display type. The result is
	/// rounded to whole pixels so FindPoint_A can compare points pixel by pixel.
	/// </summary>
	private int ConvertPP(double _xy, int _type)
	{
		double value;
		if (_type == 0)
		{
			value = w * _xy / _sw;
			value -= offset_x;
			value = value * 1.0058 + 0.0279;
		}
		else
		{
			value = h * (_sh - _xy) / _sh;
			value -= offset_y;
		}
		return (int)Math.Round(value);
	}

	private double[] MathXY(double[] _d, double _sd, double _w, double _h, bool _b = false)
	{
		// FindCircleCircleIntersections adds the padding to this array in place, so padding from
		// earlier loop rounds stays in it.
		double[] distances = DataProcessing(_d[0], _d[1], _d[2], _d[3], _sd, _w, _h);
		double[] points = FindCircleCircleIntersections(distances, 0.0);
		// Each name follows the corner circles its point comes from: ab from 0 and 1, ad from 0
		// and 3, cb from 1 and 2, cd from 3 and 2.
		double[] ab = new double[2] { points[4], points[5] };
		double[] ad = new double[2] { points[0], points[1] };
		double[] cb = new double[2] { points[2], points[3] };
		double[] cd = new double[2] { points[6], points[7] };
		double abToCb = Distance(ab, cb);
		double cbToCd = Distance(cb, cd);
		double cdToAd = Distance(cd, ad);
		double adToAb = Distance(ad, ab);
		int upCount = 0;
		double padding = 0.01 * (upCount + 1);
		// Keeps enlarging the radii while all four neighbouring candidates are more than 0.1
		// apart. A round that moves any pair farther apart is thrown away and ends the loop. After
		// 100 accepted rounds the loop stops and upCount drops by one. Squares are taken before
		// padding is added, so each round's geometry reflects the previous round's padding.
		while (abToCb > 0.1 && cbToCd > 0.1 && cdToAd > 0.1 && adToAb > 0.1)
		{
			if (upCount > 100)
			{
				upCount--;
				break;
			}
			points = FindCircleCircleIntersections(distances, padding);
			double[] nextAb = new double[2] { points[4], points[5] };
			double[] nextAd = new double[2] { points[0], points[1] };
			double[] nextCb = new double[2] { points[2], points[3] };
			double[] nextCd = new double[2] { points[6], points[7] };
			double nextAbToCb = Distance(nextAb, nextCb);
			double nextCbToCd = Distance(nextCb, nextCd);
			double nextCdToAd = Distance(nextCd, nextAd);
			double nextAdToAb = Distance(nextAd, nextAb);
			if (nextAbToCb > abToCb || nextCbToCd > cbToCd || nextCdToAd > cdToAd || nextAdToAb > adToAb)
			{
				break;
			}
			ab = nextAb;
			cd = nextCd;
			ad = nextAd;
			cb = nextCb;
			abToCb = nextAbToCb;
			cbToCd = nextCbToCd;
			cdToAd = nextCdToAd;
			adToAb = nextAdToAb;
			upCount++;
			padding = 0.01 * (upCount + 1);
		}
		WriteLog(string.Format("{0} : {1}", "upcount", upCount));
		// The order ab, cb, cd, ad walks round the quadrilateral. Indices 0 and 2, and indices 1
		// and 3, are therefore opposite corners, which the diagonal tests in FindPoint_A depend
		// on.
		double[] xs = new double[4] { ab[0], cb[0], cd[0], ad[0] };
		double[] ys = new double[4] { ab[1], cb[1], cd[1], ad[1] };
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(string.Format("{0} {1}, {2}\r\n", "ab xy(mm)", ab[0], ab[1]));
		stringBuilder.Append(string.Format("{0} {1}, {2}\r\n", "cb xy(mm)", cb[0], cb[1]));
		stringBuilder.Append(string.Format("{0} {1}, {2}\r\n", "ad xy(mm)", ad[0], ad[1]));
		stringBuilder.Append(string.Format("{0} {1}, {2}", "cd xy(mm)", cd[0], cd[1]));
		WriteLog(stringBuilder.ToString());
		return FindPoint_A(xs, ys);
	}

	/// <summary>
	/// Running mean: it starts from the mean of the first two points and folds in each later point
	/// with weight 1/(i+1), giving the plain average. Example: x values 1, 3, 5, 7 give 2, then 3,
	/// then 4. At least two points are required.
	/// </summary>
	private double[] FindPoint(double[] _x, double[] _y, bool _b)
	{
		double[] point = new double[2]
		{
			(_x[0] + _x[1]) * 0.5,
			(_y[0] + _y[1]) * 0.5
		};
		for (int i = 2; i < _x.Length; i++)
		{
			point[0] += (_x[i] - point[0]) / (i + 1);
			point[1] += (_y[i] - point[1]) / (i + 1);
		}
		WriteLog(string.Format("{0} XY : {1}, {2}", "Return Find G Point", point[0], point[1]));
		return point;
	}

	/// <summary>
	/// Sorts _x and _y separately and in place, so the caller's arrays lose their pairing. It then
	/// drops the lowest value if it is at or below 0 and the highest if it is at or beyond _sw or
	/// _sh, and returns the midpoint of the remaining extremes. Example: x values 0, 2, 6, 9 with
	/// _sw 8 give 4.
	/// </summary>
	private double[] FindPoint(double[] _x, double[] _y)
	{
		for (int i = 0; i < _x.Length; i++)
		{
			for (int j = i + 1; j < _x.Length; j++)
			{
				if (_x[i] > _x[j])
				{
					double tempX = _x[i];
					_x[i] = _x[j];
					_x[j] = tempX;
				}
				if (_y[i] > _y[j])
				{
					double tempY = _y[i];
					_y[i] = _y[j];
					_y[j] = tempY;
				}
			}
		}
		double minX = ((_x[0] <= 0.0) ? _x[1] : _x[0]);
		double maxX = ((_x[_x.Length - 1] >= _sw) ? _x[_x.Length - 2] : _x[_x.Length - 1]);
		double minY = ((_y[0] <= 0.0) ? _y[1] : _y[0]);
		double maxY = ((_y[_y.Length - 1] >= _sh) ? _y[_y.Length - 2] : _y[_y.Length - 1]);
		double[] point = new double[2]
		{
			(minX + maxX) * 0.5,
			(minY + maxY) * 0.5
		};
		WriteLog(string.Format("{0} XY : {1}, {2}", "Return Find Point", point[0], point[1]));
		return point;
	}

	/// <summary>
	/// _t2 is the cross product of the two directions; zero means the lines are parallel. _t3 is
	/// the fraction along a-b where it meets the line through c and d. Only that fraction is
	/// checked, and it must lie strictly between 0 and 1.
	/// </summary>
	private bool XYCrossCheck(double[] _a, double[] _b, double[] _c, double[] _d)
	{
		_t1 = 0.0;
		_t2 = 0.0;
		_t3 = 0.0;
		_t2 = (_b[0] - _a[0]) * (_d[1] - _c[1]) - (_b[1] - _a[1]) * (_d[0] - _c[0]);
		WriteLog(string.Format("{0} = {1} , {2} = {3} , {4} = {5}", "t1", _t1, "t2", _t2, "t3", _t3));
		if (_t2 == 0.0)
		{
			return false;
		}
		_t1 = (_a[1] - _c[1]) * (_d[0] - _c[0]) - (_a[0] - _c[0]) * (_d[1] - _c[1]);
		_t3 = _t1 / _t2;
		WriteLog(string.Format("{0} = {1} , {2} = {3} , {4} = {5}", "t1", _t1, "t2", _t2, "t3", _t3));
		if (0.0 < _t3 && _t3 < 1.0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Interpolates along a-b using the _t3 left by the last XYCrossCheck call.
	/// </summary>
	private double[] FindCrossXY(double[] _a, double[] _b)
	{
		double x = _a[0] + (_b[0] - _a[0]) * _t3;
		double y = _a[1] + (_b[1] - _a[1]) * _t3;
		return new double[2] { x, y };
	}

	private double[] FindPoint_A(double[] _x, double[] _y)
	{
		double[] sortedX = new double[4] { 0.0, 0.0, 0.0, 0.0 };
		double[] sortedY = new double[4] { 0.0, 0.0, 0.0, 0.0 };
		// Sorting works on copies because the crossing formulas need the original point order.
		_x.CopyTo(sortedX, 0);
		_y.CopyTo(sortedY, 0);
		for (int i = 0; i < sortedX.Length; i++)
		{
			for (int j = i + 1; j < sortedX.Length; j++)
			{
				if (sortedX[i] > sortedX[j])
				{
					double tempX = sortedX[i];
					sortedX[i] = sortedX[j];
					sortedX[j] = tempX;
				}
				if (sortedY[i] > sortedY[j])
				{
					double tempY = sortedY[i];
					sortedY[i] = sortedY[j];
					sortedY[j] = tempY;
				}
			}
		}
		double rangeX = sortedX[3] - sortedX[0];
		double rangeY = sortedY[3] - sortedY[0];
		double ratio = 0.0;
		// Example: spans of 30 and 8 give a ratio of 3.75, enough for the crossing tests. A zero
		// span on one axis gives infinity and also qualifies.
		if (rangeX > rangeY)
		{
			ratio = rangeX / rangeY;
			WriteLog(string.Format("{0} / {1} _dt : {2}", "x", "y", ratio));
		}
		else
		{
			ratio = rangeY / rangeX;
			WriteLog(string.Format("{0} / {1} _dt : {2}", "y", "x", ratio));
		}
		if (ratio >= 3.0)
		{
			double t1 = (_y[0] - _y[1]) * (_x[3] - _x[1]) - (_x[0] - _x[1]) * (_y[3] - _y[1]);
			double t2 = (_x[2] - _x[0]) * (_y[3] - _y[1]) - (_y[2] - _y[0]) * (_x[3] - _x[1]);
			double t3 = t1 / t2;
			WriteLog(string.Format("{0} = {1} , {2} = {3} , {4} = {5}", "t1", t1, "t2", t2, "t3", t3));
			if (0.0 < t3 && t3 < 1.0)
			{
				double denominator = (_x[0] - _x[2]) * (_y[1] - _y[3]) - (_y[0] - _y[2]) * (_x[1] - _x[3]);
				double crossX = (_x[0] * _y[2] - _y[0] * _x[2]) * (_x[1] - _x[3]) - (_x[0] - _x[2]) * (_x[1] * _y[3] - _y[1] * _x[3]);
				double crossY = (_x[0] * _y[2] - _y[0] * _x[2]) * (_y[1] - _y[3]) - (_y[0] - _y[2]) * (_x[1] * _y[3] - _y[1] * _x[3]);
				double[] crossPoint = new double[2]
				{
					crossX / denominator,
					crossY / denominator
				};
				WriteLog(string.Format("{0} {1},  {2} : {3}", "_c_xy, x", crossPoint[0], "y", crossPoint[1]));
				if (sortedX[0] <= crossPoint[0] && crossPoint[0] <= sortedX[3] && sortedY[0] <= crossPoint[1] && crossPoint[1] <= sortedY[3])
				{
					return crossPoint;
				}
			}
			t1 = 0.0;
			t2 = 0.0;
			t3 = 0.0;
			double ct1 = (_y[1] - _y[0]) * (_x[3] - _x[0]) - (_x[1] - _x[0]) * (_y[3] - _y[0]);
			double ct2 = (_x[2] - _x[1]) * (_y[3] - _y[0]) - (_y[2] - _y[1]) * (_x[3] - _x[0]);
			double ct3 = ct1 / ct2;
			WriteLog(string.Format("{0} = {1} , {2} = {3} , {4} = {5}", "_ct1", ct1, "_ct2", ct2, "_ct3", ct3));
			if (0.0 < ct3 && ct3 < 1.0)
			{
				double denominator2 = (_x[0] - _x[3]) * (_y[1] - _y[2]) - (_y[0] - _y[3]) * (_x[1] - _x[2]);
				double crossX2 = (_x[0] * _y[3] - _y[0] * _x[3]) * (_x[1] - _x[2]) - (_x[0] - _x[3]) * (_x[1] * _y[2] - _y[1] * _x[2]);
				double crossY2 = (_x[0] * _y[3] - _y[0] * _x[3]) * (_y[1] - _y[2]) - (_y[0] - _y[3]) * (_x[1] * _y[2] - _y[1] * _x[2]);
				WriteLog(string.Format("{0}", crossY2));
				double[] crossPoint2 = new double[2]
				{
					crossX2 / denominator2,
					crossY2 / denominator2
				};
				WriteLog(string.Format("{0} {1},  {2} : {3}", "_c_xy_2, x", crossPoint2[0], "y", crossPoint2[1]));
				if (sortedX[0] <= crossPoint2[0] && crossPoint2[0] <= sortedX[3] && sortedY[0] <= crossPoint2[1] && crossPoint2[1] <= sortedY[3])
				{
					return crossPoint2;
				}
			}
		}
		// For each point, counts how many points share its rounded pixel x, including itself.
		// Example: pixels 10, 10, 10, 12 give counts 3, 3, 3, 1.
		int[] xCounts = new int[4];
		int[] pixelX = new int[4]
		{
			ConvertPP(_x[0], 0),
			ConvertPP(_x[1], 0),
			ConvertPP(_x[2], 0),
			ConvertPP(_x[3], 0)
		};
		for (int i = 0; i < pixelX.Length; i++)
		{
			int value = pixelX[i];
			for (int j = 0; j < pixelX.Length; j++)
			{
				if (value == pixelX[j])
				{
					xCounts[i]++;
				}
			}
		}
		int[] yCounts = new int[4];
		int[] pixelY = new int[4]
		{
			ConvertPP(_y[0], 1),
			ConvertPP(_y[1], 1),
			ConvertPP(_y[2], 1),
			ConvertPP(_y[3], 1)
		};
		for (int i = 0; i < pixelY.Length; i++)
		{
			int value = pixelY[i];
			for (int j = 0; j < pixelY.Length; j++)
			{
				if (value == pixelY[j])
				{
					yCounts[i]++;
				}
			}
		}
		double duplicateX = 0.0;
		double duplicateY = 0.0;
		bool hasX = false;
		bool hasY = false;
		// A count above 2 means at least three points agree. The first such point's millimetre
		// value is used, not its pixel value.
		for (int i = 0; i < xCounts.Length; i++)
		{
			if (xCounts[i] > 2)
			{
				hasX = true;
				duplicateX = _x[i];
				break;
			}
		}
		for (int i = 0; i < yCounts.Length; i++)
		{
			if (yCounts[i] > 2)
			{
				hasY = true;
				duplicateY = _y[i];
				break;
			}
		}
		// Both axes must agree; otherwise the plain average is returned.
		if (!hasX || !hasY)
		{
			return FindPoint(_x, _y, true);
		}
		double[] duplicatePoint = new double[2] { duplicateX, duplicateY };
		WriteLog(string.Format("{0} XY : {1}, {2}", "Return Duplication Point", duplicatePoint[0], duplicatePoint[1]));
		return duplicatePoint;
	}

	private double Distance(double[] x1y1, double[] x2y2)
	{
		double dx = (x2y2[0] - x1y1[0]) * (x2y2[0] - x1y1[0]);
		double dy = (x2y2[1] - x1y1[1]) * (x2y2[1] - x1y1[1]);
		return Math.Sqrt(dx + dy);
	}

	private double Distance(double x1, double y1, double x2, double y2)
	{
		double dx = (x2 - x1) * (x2 - x1);
		double dy = (y2 - y1) * (y2 - y1);
		return Math.Sqrt(dx + dy);
	}

	private double Diagonal(double w, double h)
	{
		double ww = w * w;
		double hh = h * h;
		return Math.Sqrt(ww + hh);
	}

	/// <summary>
	/// For two circles on the same edge, the position along the edge is (ra² - rb² + edge²) /
	/// (2·edge). The distance off the edge is the root of ra² minus that position squared. Abs
	/// keeps the root real when the circles do not meet, and all results are made non-negative.
	/// Example: _sw 4 and point (1,1) give r0² 2 and r3² 10, so along = (2 - 10 + 16)/8 = 1 and
	/// across = 1.
	/// </summary>
	private double[] FindCircleCircleIntersections(double[] radii, double p)
	{
		double swp = _swp;
		double shp = _shp;
		double sw = _sw;
		double sh = _sh;
		double r0 = radii[0] * radii[0];
		double r1 = radii[1] * radii[1];
		double r2 = radii[2] * radii[2];
		double r3 = radii[3] * radii[3];
		// The radii are changed after the squares are taken, so p only affects later calls on the
		// same array.
		for (int i = 0; i < radii.Length; i++)
		{
			radii[i] += p;
		}
		double divisor = 0.0;
		double along = 0.0;
		double across = 0.0;
		double coord = 0.0;
		// Slots 0-1 come from corners 0 and 3, slots 2-3 from 1 and 2, slots 4-5 from 0 and 1, and
		// slots 6-7 from 3 and 2, each stored as x then y.
		double[] result = new double[8];
		double numerator = r0 - r3 + swp;
		divisor = 2.0 * sw;
		along = numerator / divisor;
		across = Math.Sqrt(Math.Abs(r0 - along * along));
		coord = across;
		result[0] = Math.Abs(along);
		result[1] = Math.Abs(coord);
		divisor = 0.0;
		along = 0.0;
		across = 0.0;
		coord = 0.0;
		double numerator2 = r1 - r2 + swp;
		divisor = 2.0 * sw;
		along = numerator2 / divisor;
		coord = Math.Sqrt(Math.Abs(r1 - along * along));
		result[2] = Math.Abs(along);
		result[3] = Math.Abs(sh - coord);
		divisor = 0.0;
		along = 0.0;
		across = 0.0;
		coord = 0.0;
		double numerator3 = r0 - r1 + shp;
		divisor = 2.0 * sh;
		along = numerator3 / divisor;
		coord = Math.Sqrt(Math.Abs(r0 - along * along));
		result[4] = Math.Abs(coord);
		result[5] = Math.Abs(along);
		divisor = 0.0;
		along = 0.0;
		across = 0.0;
		coord = 0.0;
		double numerator4 = r3 - r2 + shp;
		divisor = 2.0 * sh;
		along = numerator4 / divisor;
		across = Math.Sqrt(Math.Abs(r3 - along * along));
		coord = sw - across;
		result[6] = Math.Abs(coord);
		result[7] = Math.Abs(along);
		return result;
	}

	/// <summary>
	/// Solves the general two-circle intersection with both radii padded by _p. c picks one of the
	/// two solutions: 0 the larger x, 1 the smaller y, 2 the smaller x, 3 the larger y; any other
	/// value returns (0, 0). Coincident centres divide by zero, and circles that do not meet give
	/// NaN from the square root.
	/// </summary>
	private double[] FindCircleCircleIntersections(double _x1, double _y1, double _r1, double _x2, double _y2, double _r2, double _p, double c)
	{
		_r1 += _p;
		_r2 += _p;
		double dx = _x2 - _x1;
		double dy = _y2 - _y1;
		double dist = Math.Sqrt(dx * dx + dy * dy);
		double r1Sq = _r1 * _r1;
		double r2Sq = _r2 * _r2;
		double along = (dist * dist + r1Sq - r2Sq) / (2.0 * dist);
		double x1 = _x1 + dx * along / dist + dy / dist * Math.Sqrt(r1Sq - along * along);
		double y1 = _y1 + dy * along / dist - dx / dist * Math.Sqrt(r1Sq - along * along);
		double x2 = _x1 + dx * along / dist - dy / dist * Math.Sqrt(r1Sq - along * along);
		double y2 = _y1 + dy * along / dist + dx / dist * Math.Sqrt(r1Sq - along * along);
		double resultX = 0.0;
		double resultY = 0.0;
		if (c == 0.0)
		{
			if (x1 >= x2)
			{
				resultX = x1;
				resultY = y1;
			}
			else
			{
				resultX = x2;
				resultY = y2;
			}
		}
		else if (c == 1.0)
		{
			if (y1 >= y2)
			{
				resultX = x2;
				resultY = y2;
			}
			else
			{
				resultX = x1;
				resultY = y1;
			}
		}
		else if (c == 2.0)
		{
			if (x1 >= x2)
			{
				resultX = x2;
				resultY = y2;
			}
			else
			{
				resultX = x1;
				resultY = y1;
			}
		}
		else if (c == 3.0)
		{
			if (y1 >= y2)
			{
				resultX = x1;
				resultY = y1;
			}
			else
			{
				resultX = x2;
				resultY = y2;
			}
		}
		return new double[2] { resultX, resultY };
	}

	/// <summary>
	/// A sorted copy is used only to find order[0], the index of the shortest input. Parameters w
	/// and h hide the fields of the same names; MathXY passes _sw and _sh. Every shift below is
	/// added to all four lengths, so their differences stay as measured.
	/// </summary>
	private double[] DataProcessing(double a, double b, double c, double d, double s, double w, double h)
	{
		double[] lengths = new double[4] { a, b, c, d };
		double[] sorted = new double[4] { a, b, c, d };
		int[] order = new int[4] { 0, 1, 2, 3 };
		for (int i = 0; i < sorted.Length; i++)
		{
			for (int j = i + 1; j < sorted.Length; j++)
			{
				if (sorted[i] > sorted[j])
				{
					double temp = sorted[i];
					sorted[i] = sorted[j];
					sorted[j] = temp;
					int tempIndex = order[i];
					order[i] = order[j];
					order[j] = tempIndex;
				}
			}
		}
		if (m_nDisplayType == 1)
		{
			double factor = SingletonA<Config>.Instance.GetValueDouble("op", 0);
			double bias = SingletonA<Config>.Instance.GetValueDouble("op", 1);
			for (int k = 0; k < lengths.Length; k++)
			{
				// Zero lengths skip the correction, so a zero stays zero. Example: factor 0.1 and
				// bias 2 turn 10 into 13.
				if (lengths[k] != 0.0)
				{
					lengths[k] += factor * lengths[k] + bias;
				}
			}
		}
		else
		{
			double factor = SingletonA<Config>.Instance.GetValueDouble("op1", 0);
			double bias = SingletonA<Config>.Instance.GetValueDouble("op1", 1);
			for (int k = 0; k < lengths.Length; k++)
			{
				if (lengths[k] != 0.0)
				{
					lengths[k] += factor * lengths[k] + bias;
				}
			}
		}
		for (int k = 0; k < lengths.Length; k++)
		{
			lengths[k] = lengths[k] * _spv * _xv * 1000.0;
		}
		double shift = 0.0;
		double sum = 0.0;
		// The shorter edge's pairs are checked first. The first shift is half of what w or h
		// leaves after the length of the corner that shares the shorter edge with the shortest
		// one. That shift can be negative.
		if (w < h)
		{
			if (order[0] == 0)
			{
				shift = (w - lengths[3]) * 0.5;
			}
			else if (order[0] == 1)
			{
				shift = (w - lengths[2]) * 0.5;
			}
			else if (order[0] == 2)
			{
				shift = (w - lengths[1]) * 0.5;
			}
			else if (order[0] == 3)
			{
				shift = (w - lengths[0]) * 0.5;
			}
			for (int k = 0; k < lengths.Length; k++)
			{
				lengths[k] += shift;
			}
			shift = 0.0;
			sum = 0.0;
			// Example: w 100 with lengths 30 and 40 gives sum 70 and shift 15, so the pair becomes
			// 45 + 55 = 100. A pair already at or above the edge length is left unchanged.
			sum = lengths[0] + lengths[3];
			if (sum < w)
			{
				shift = (w - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			sum = lengths[1] + lengths[2];
			if (sum < w)
			{
				shift = (w - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			sum = lengths[0] + lengths[1];
			if (sum < h)
			{
				shift = (h - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			sum = lengths[3] + lengths[2];
			if (sum < h)
			{
				shift = (h - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			// Adding 0.4 to each length closes 80% of the gap for the pair. Example: _sdf 500 and
			// sum 400 add 40 to each, reaching 480. The diagonal containing the shortest length is
			// handled first.
			if (order[0] == 0 || order[0] == 2)
			{
				sum = lengths[0] + lengths[2];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
				shift = 0.0;
				sum = 0.0;
				sum = lengths[1] + lengths[3];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
			}
			else if (order[0] == 1 || order[0] == 3)
			{
				sum = lengths[1] + lengths[3];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
				shift = 0.0;
				sum = 0.0;
				sum = lengths[0] + lengths[2];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
			}
		}
		else
		{
			// Same steps with height as the shorter or equal edge: the first shift comes from the
			// corner sharing the height edge, and height pairs are checked before width pairs.
			if (order[0] == 0)
			{
				shift = (h - lengths[1]) * 0.5;
			}
			else if (order[0] == 1)
			{
				shift = (h - lengths[0]) * 0.5;
			}
			else if (order[0] == 2)
			{
				shift = (h - lengths[3]) * 0.5;
			}
			else if (order[0] == 3)
			{
				shift = (h - lengths[2]) * 0.5;
			}
			for (int k = 0; k < lengths.Length; k++)
			{
				lengths[k] += shift;
			}
			shift = 0.0;
			sum = 0.0;
			sum = lengths[0] + lengths[1];
			if (sum < h)
			{
				shift = (h - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			sum = lengths[3] + lengths[2];
			if (sum < h)
			{
				shift = (h - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			sum = lengths[0] + lengths[3];
			if (sum < w)
			{
				shift = (w - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			sum = lengths[1] + lengths[2];
			if (sum < w)
			{
				shift = (w - sum) * 0.5;
				for (int k = 0; k < lengths.Length; k++)
				{
					lengths[k] += shift;
				}
			}
			shift = 0.0;
			sum = 0.0;
			if (order[0] == 0 || order[0] == 2)
			{
				sum = lengths[0] + lengths[2];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
				shift = 0.0;
				sum = 0.0;
				sum = lengths[1] + lengths[3];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
			}
			else if (order[0] == 1 || order[0] == 3)
			{
				sum = lengths[1] + lengths[3];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
				shift = 0.0;
				sum = 0.0;
				sum = lengths[0] + lengths[2];
				if (sum < _sdf)
				{
					shift = (_sdf - sum) * 0.4;
					for (int k = 0; k < lengths.Length; k++)
					{
						lengths[k] += shift;
					}
				}
			}
		}
		return lengths;
	}

	/// <summary>
	/// Builds four synthetic lengths from a pixel position and runs them through MathFour. The
	/// rounded pixel x and y are multiplied by _pp, and the config offsets are added without
	/// scaling. Corner distances are then divided by _spv and _xv and multiplied by 0.001, undoing
	/// DataProcessing's scaling.
	/// </summary>
	internal double[] ClickDebug(double[] _d)
	{
		double width = _sw / _pp;
		double height = _sh / _pp;
		double x = _sw * Math.Round(_d[0]) / width;
		double y = _sh * Math.Round(_d[1]) / height;
		// This branch reassigns the _pp field. Its final value is again mn 1 over 1920, as the
		// constructor left it.
		if (m_nDisplayType == 1)
		{
			double resolution = SingletonA<Config>.Instance.GetValueDouble("mn", 0);
			_pp = resolution / 1080.0;
			width = _sw / _pp;
			resolution = SingletonA<Config>.Instance.GetValueDouble("mn", 1);
			_pp = resolution / 1920.0;
			height = _sh / _pp;
			x += SingletonA<Config>.Instance.GetValueDouble("offset_2", 0);
			y += SingletonA<Config>.Instance.GetValueDouble("offset_2", 1);
		}
		else
		{
			width = _sw / _pp;
			height = _sh / _pp;
			x += SingletonA<Config>.Instance.GetValueDouble("offset_1", 0);
			y += SingletonA<Config>.Instance.GetValueDouble("offset_1", 1);
		}
		double toOrigin = Distance(x, y, 0.0, 0.0);
		double toBottomLeft = Distance(x, y, 0.0, _sh);
		double toBottomRight = Distance(x, y, _sw, _sh);
		double toTopRight = Distance(x, y, _sw, 0.0);
		double[] distances = new double[4] { toOrigin, toBottomLeft, toBottomRight, toTopRight };
		double[] sorted = new double[4] { toOrigin, toBottomLeft, toBottomRight, toTopRight };
		// Tags 48 to 51 stand for distances 0 to 3 and move with the sort, so corners[0] ends up
		// as the tag of the nearest corner.
		int[] corners = new int[4] { 48, 49, 50, 51 };
		for (int i = 0; i < sorted.Length; i++)
		{
			for (int j = i + 1; j < sorted.Length; j++)
			{
				if (sorted[i] > sorted[j])
				{
					double temp = sorted[i];
					sorted[i] = sorted[j];
					sorted[j] = temp;
					int tempCorner = corners[i];
					corners[i] = corners[j];
					corners[j] = tempCorner;
				}
			}
		}
		for (int k = 0; k < distances.Length; k++)
		{
			distances[k] = distances[k] / _spv / _xv * 0.001f;
		}
		double nearest = 0.0;
		if (corners[0] == 48)
		{
			nearest = distances[0];
		}
		else if (corners[0] == 49)
		{
			nearest = distances[1];
		}
		else if (corners[0] == 50)
		{
			nearest = distances[2];
		}
		else if (corners[0] == 51)
		{
			nearest = distances[3];
		}
		// Lengths become relative to the nearest corner. Example: 12.4, 20.2, 30.0 and 25.7 become
		// 0, 8, 18 and 13 after rounding.
		for (int k = 0; k < distances.Length; k++)
		{
			distances[k] -= nearest;
			distances[k] = Math.Round(distances[k]);
		}
		WriteLog(string.Format("{0} : {1}, {2} : {3}, {4} : {5}, {6} {7}", "C1", distances[0], "C2", distances[1], "C3", distances[2], "C4", distances[3]));
		return MathFour(distances);
	}
}
