using UnityEngine;
using System;


namespace Navigation
{
    // 원 구조체
    public struct SCircle2
    {
        public Vector2 m_Point;   // 원점
        public float m_Radius;  // 반지름

        //////////////////////////////////////////////////////////////////////////////////
        // 생성자/소멸자
        //////////////////////////////////////////////////////////////////////////////////
        public SCircle2(SCircle2 Right)
        {
            m_Point = Right.m_Point;
            m_Radius = Right.m_Radius;
        }

        // Param1 : 원점
        // Param2 : 반지름
        public SCircle2(Vector2 Point, float Radius)
        {
            m_Point = Point;
            m_Radius = Radius;
        }

        // Param1 : 원점
        // Param2 : 반지름
        public SCircle2(float PosX, float PosY, float Radius)
        {
            m_Point.x = PosX;
            m_Point.y = PosY;
            m_Radius = Radius;
        }

        public void SetPoint(Vector2 Point)
        {
            m_Point = Point;
        }

        public void SetRadius(float Radius)
        {
            m_Radius = Radius;
        }

        //////////////////////////////////////////////////////////////////////////////////
        // 교차점 판정
        //////////////////////////////////////////////////////////////////////////////////

        ///////////////////////////////////////////////////////////////////////////////////
        //	반직선과의 교차점 판정 함수
        //	Param1 : 반직선의 시작점
        //	Param2 : 반직선의 이동점
        //	Param3 : 정밀도
        //	Param4 : 교차점
        //  if Return = true : 교차함
        public bool Intersection(Vector2 PointA, Vector2 PointB, float Epsilon, ref Vector2 IntersectPoint)
        {
            // A zero or negative radius never intersects.
            if (m_Radius <= 0.0f)
                return false;

            Vector2 zMove = PointB - PointA;
            float zA = zMove[0] * zMove[0] + zMove[1] * zMove[1];
            Vector2 zBMinusC = PointA - m_Point;
            // zB is computed before zA is checked against Epsilon. When the points coincide,
            // zA and zB are zero, and the zA test rejects it.
            float zB = 2.0f * Vector2.Dot(zBMinusC, zMove);
            float zC = Vector2.Dot(zBMinusC, zBMinusC) - (m_Radius * m_Radius);

            // Quadratic in t along PointA + t*(PointB - PointA). Below, t is applied to the
            // unnormalized zMove.
            float Discriminant = (zB * zB) - (4.0f * zA * zC);

            // double형의 정밀도 때문에 오차가 심하므로 정밀도를 낮춰준다 
            // UPDATE : Float 형으로 하니까 정밀도 오차가 엄청나다 ㄷㄷㄷ
            if (zA <= Epsilon || Discriminant < Epsilon)
            {
                return false; // 0으로 나누기 방지
            }

            // 정밀도 낮춰서 0값이 되는 경우가 생기나?
            if (Discriminant <= Epsilon)
            {
                // intersecting at a single point
                zC = -zB / (2.0f * zA);
                if (zC < 0.0f)
                    return false; // 교차점이 반직선의 시작점 뒤쪽에 있음

                IntersectPoint = PointA + (zC * zMove);

                return true;
            }
            else
            {
                // 근의 공식
                // determinant > Epsilon
                // intersecting at 2 points
                zC = (-zB + (float)Math.Sqrt(Discriminant)) / (2.0f * zA);
                if (zC < 0.0f)
                    return false; // 교차점이 반직선의 시작점 뒤쪽에 있음

                // Only the larger root is used, so for a start point inside the circle this gives
                // the exit point ahead of it.
                IntersectPoint = PointA + (zC * zMove);

                return true;
            }
        }

        /////////////////////////////////////////////////////////////////////////////////////
        //	반직선과의 교차점 판정 함수
        //	Param1 : 반직선의 시작점
        //	Param2 : 반직선의 방향벡터*길이
        //	Param3 : 정밀도
        //  if Return = true : 교차함
        public bool Intersection(Vector2 Point, float Epsilon, ref Vector2 IntersectPoint)
        {
            // The ray starts at the circle's own center, and Point is used as the far end of the
            // segment.
            return Intersection(m_Point, Point, Epsilon, ref IntersectPoint);
        }

        /////////////////////////////////////////////////////////////////////////////////////
        //	점포함 판정 함수
        //	Param1 : 점
        //	Param2 : 정밀도
        //  if Return = true : 안에 점이 있음
        public bool PointIn(Vector2 Point, float Epsilon = 0.0f)
        {
            // Epsilon widens the circle. A negative Epsilon shrinks it.
            if (Vector2.Distance(m_Point, Point) - m_Radius <= Epsilon)
                return true;
            return false;
        }
        /// <summary>
        /// Tests against the x/z plane. The y coordinate of the Vector3 is ignored.
        /// </summary>
        public bool PointIn(Vector3 Point, float Epsilon = 0.0f)
        {
            Vector2 TempPoint;
            TempPoint.x = Point[0];
            TempPoint.y = Point[2];

            if (Vector2.Distance(m_Point, TempPoint) - m_Radius <= Epsilon)
                return true;
            return false;
        }
    }
}
