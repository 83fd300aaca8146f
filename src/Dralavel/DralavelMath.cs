/*
 * Shared math helpers with no state: an angle from a 2D vector, a cubic Hermite spline point, a
 * Bezier point found by repeated linear interpolation, a point on a projectile arc, rounding up at
 * a chosen decimal place, and seconds to milliseconds. Each method stands alone, and none depends
 * on an earlier call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public static class DralavelMath
    {
        /// <summary>
        /// Atan2 takes y before x, so the angle is measured from +x toward +y, in degrees from -180
        /// to 180; for example, (0, 1) gives 90 and (-1, 0) gives 180.
        /// </summary>
        public static float VecToDeg(Vector2 vec)
        {
            var rad = Mathf.Atan2(vec.y, vec.x);
            return rad * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Builds the row [t³, t², t, 1], multiplies it by the Hermite basis and then by the rows
        /// p1, p2, v1, v2, and returns the first three components of row 0; for example, t = 0
        /// picks basis row 3 = [1,0,0,0] and gives p1, and t = 1 sums the basis columns to
        /// [0,1,0,0] and gives p2.
        /// </summary>
        public static Vector3 CalcSpline(Vector3 p1, Vector3 p2, Vector3 v1, Vector3 v2, float t)
        {
            Matrix4x4 TmpTower;
            TmpTower = new Matrix4x4(); //行列初期化(TmpTower)

            Matrix4x4 TmpHermite;
            TmpHermite = new Matrix4x4(); //エルミート曲線の式

            Matrix4x4 TmpPoint;
            TmpPoint = new Matrix4x4(); //ベクトル・方向ベクトルの4要素

            // t : 0 ～ 1
            TmpTower.m00 = t * t * t;
            TmpTower.m01 = t * t;
            TmpTower.m02 = t;
            TmpTower.m03 = 1;

            TmpHermite.m00 = 2; TmpHermite.m01 = -2; TmpHermite.m02 = 1; TmpHermite.m03 = 1;
            TmpHermite.m10 = -3; TmpHermite.m11 = 3; TmpHermite.m12 = -2; TmpHermite.m13 = -1;
            TmpHermite.m20 = 0; TmpHermite.m21 = 0; TmpHermite.m22 = 1; TmpHermite.m23 = 0;
            TmpHermite.m30 = 1; TmpHermite.m31 = 0; TmpHermite.m32 = 0; TmpHermite.m33 = 0;

            // The fourth column of ones ends up in the w of the result row, which the conversion
            // to Vector3 drops.
            TmpPoint.m00 = p1.x; TmpPoint.m01 = p1.y; TmpPoint.m02 = p1.z; TmpPoint.m03 = 1;
            TmpPoint.m10 = p2.x; TmpPoint.m11 = p2.y; TmpPoint.m12 = p2.z; TmpPoint.m13 = 1;
            TmpPoint.m20 = v1.x; TmpPoint.m21 = v1.y; TmpPoint.m22 = v1.z; TmpPoint.m23 = 1;
            TmpPoint.m30 = v2.x; TmpPoint.m31 = v2.y; TmpPoint.m32 = v2.z; TmpPoint.m33 = 1;

            var p3 = TmpTower * TmpHermite * TmpPoint;

            return p3.GetRow(0);
        }

        //再帰
        public static Vector3 CalcBezierPos(List<Vector3> positionList, float rate)
        {
            var tempPosList = new List<Vector3>();
            var indexMax = positionList.Count - 1;
            for(var i = 0; i < indexMax; i++)
            {
                tempPosList.Add(Vector3.Lerp(positionList[i], positionList[i+1], rate));
            }

            if(tempPosList.Count > 1)
            {
                return CalcBezierPos(tempPosList, rate);
            }

            return tempPosList[0];
        }


        //Deg（度）のところは0～90度
        //計算方法(https://keisan.casio.jp/exec/system/1257747690)参照
        public static Vector3 GetParabolaPos(float v0, float deg, float x, Vector3 forward)
        {
            var g = Mathf.Abs(Physics.gravity.y) - 0.1f; //ジャンプしやすくしたい

            // Height at horizontal distance x is tan(θ)·x − g·x² / (v0²·(1 + cos 2θ)); since 1 +
            // cos 2θ = 2cos²θ, this is the usual projectile arc. At x = 0 it gives 0.
            var Y = Mathf.Tan(Deg2Rad(deg)) * x - (g * Pow(x, 2)) / (Pow(v0, 2) * (1 + Mathf.Cos(Deg2Rad(2 * deg))));

            // The result is an offset from the launch point, not a world position: x along forward
            // and Y along world up.
            var pos = forward * x + Vector3.up * Y;

            return pos;
        }

        private static float Deg2Rad(float deg)
        {
            return deg * Mathf.Deg2Rad;
        }

        private static float Pow(float a, int n)
        {
            return Mathf.Pow(a, n);
        }

        //小数第何位かを指定できる作り  地味に便利
        //digitNumは整数
        public static float Ceil(float orgValue, int digitNum)
        {
            var temp = Mathf.Pow(10, digitNum);
            var newValue = Mathf.Ceil(orgValue * temp) / temp;
            return newValue;
        }

        public static int Ms2M(float time)
        {
            // Multiplies by 1000 and truncates toward zero, so 1.2345 becomes 1234.
            return (int)(time * 1000);
        }
    }
}
