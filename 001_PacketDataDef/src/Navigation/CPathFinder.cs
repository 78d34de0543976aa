/*
 * Moves one agent over a navigation mesh, either along a queue of waypoints or by sliding freely
 * under friction when no path is active. Set or SetPosition first places the agent on a cell. The
 * MoveToPosition variants then fill m_PositionList: with the target alone when it is in line of
 * sight, or with points taken from a path built on the mesh. Update is called every frame, steps
 * toward the front waypoint by at most speed times elapsed time, pops waypoints on arrival and
 * fires the update and end callbacks, while the move calls fire the start callback.
 * GetMoveToPositionList replays the same stepping on a copy to preview a route.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Navigation
{
	public class CPathFinder 
	{		
		// 이동 상태(TileMap)
		public static float		_SPEED_MIN = 0.01f;             // 최소 속도
		public static float		_FRICTION = 0.75f;              // 멈출 마찰력
		/// <summary>
		/// Besides zeroing tiny per-axis steps in Update, this is the shortest line-of-sight leg
		/// that fires the start callback, and the tolerance handed to ResolveMotionOnMesh.
		/// </summary>
		public static float		_MOVEMENT_THRESHOLD = 0.001f;   // 움직임을 없는것으로 간주하는 임계값

        protected CNaviMesh m_Parent;       // TileMap

		/// <summary>
		/// True while Update is walking m_PositionList; false means Update instead applies leftover
		/// m_Movement damped by m_Friction.
		/// </summary>
		protected bool			m_bPathActive;
		protected bool			m_bPause;		// 잠시 멈춘 상태
		
		/// <summary>
		/// The constructor fixes the start, end and update listeners; MoveToPositionEx only wraps
		/// the start one for the length of its own call.
		/// </summary>
		protected Action		m_MoveStartCallBack;
		protected Action		m_MoveEndCallBack;
		protected Action		m_MoveUpdateCallBack;
		/// <summary>
		/// Per-move result callback: StartMoveToCallBack reports false to one it replaces,
		/// EndMoveToCallBack reports the result, and each clears it after calling, so it fires
		/// once.
		/// </summary>
		protected Action<bool>	m_MoveToPositionCallBack;

		/// <summary>
		/// Displacement for the next Update step; rebuilt toward the front waypoint each frame
		/// while a path is active, otherwise summed by Move and damped.
		/// </summary>
		protected Vector3 m_Movement = Vector3.zero;
		protected Vector3 m_Direction = new Vector3( 0, 0, -1 ); //<! 처음 바라보는 방향은 항상 -z
			
		protected float m_Speed = 1;            // 초기 속도는 1m/sec
		/// <summary>
		/// The speed Update actually uses; it equals m_Speed unless MoveToPositionEx raised it, and
		/// SetSpeed resets it.
		/// </summary>
		protected float m_AdjustSpeed = 1;      // 보간 속도
		protected float m_Friction = _FRICTION;	// 기본 마찰력

		/// <summary>
		/// Scratch path reused by every BuildPath call, including the preview in
		/// GetMoveToPositionList.
		/// </summary>
		protected CNaviPath	m_Path = new CNaviPath();					
        /// <summary>
        /// Waypoint queue; index 0 is the next target and is removed when reached.
        /// </summary>
        protected List<_Position> m_PositionList = new List<_Position>();
		
		protected _Position m_Position = new _Position();
		/// <summary>
		/// Last requested target after snapping; it is passed by ref, so MoveToPosition writes its
		/// resolved cell and point back here.
		/// </summary>
		protected _Position m_MovePosition = new _Position();
		/// <summary>
		/// Intermediate stop used as the first leg's target in MoveToPositionEx.
		/// </summary>
		protected _Position m_AdjustPosition = new _Position();				

		public	CPathFinder( Action MoveStartCallBack, Action MoveEndCallBack, Action MoveUpdateCallBack ) 
		{
			m_MoveStartCallBack = MoveStartCallBack; 
			m_MoveEndCallBack = MoveEndCallBack;
			m_MoveUpdateCallBack = MoveUpdateCallBack;
		}
        /// <summary>
        /// Snaps Position in place onto the mesh cell closest to it.
        /// </summary>
        public static void SnapPointToCell(ref CNaviMesh NaviMesh, ref Vector3 Position)
        {
            CNaviCell pCell = NaviMesh.ClosestCell(Position);
            NaviMesh.SnapPointToCell(pCell, ref Position);
        }

        /// <summary>
        /// Order matters: the start listener runs first, then a still-pending result callback from
        /// an earlier move is told false before the new one takes its place.
        /// </summary>
        protected void StartMoveToCallBack(Action<bool> MoveToPositionCallBack)
		{
			if( m_MoveStartCallBack != null )
				m_MoveStartCallBack();
            if (m_MoveToPositionCallBack != null)
            {
                m_MoveToPositionCallBack(false);
                m_MoveToPositionCallBack = null;
            }
			m_MoveToPositionCallBack = MoveToPositionCallBack;	
		}
		
		/// <summary>
		/// Runs the end listener, then reports Param to the pending result callback and drops it,
		/// so a second call reports nothing.
		/// </summary>
		protected void EndMoveToCallBack(bool Param)
		{
			if( m_MoveEndCallBack != null )
				m_MoveEndCallBack();
			if( m_MoveToPositionCallBack != null )
			{
				
				m_MoveToPositionCallBack(Param);
				m_MoveToPositionCallBack = null;
			}			
		}
		
		protected void UpdateMoveToCallBack()
		{
			if( m_MoveUpdateCallBack != null )
				m_MoveUpdateCallBack();
		}	
        //< @brief 처음 시작시에 반드시 이 부분을 호출해 주어야 한다.
        public bool Set(CNaviMesh pParent, Vector3 Position, CNaviCell pCell)
        {
            // Resets all movement state and cancels the path without calling the result callback;
            // a position without a cell gets the closest one and is then snapped onto it. Returns
            // false when there is no mesh or no cell is found, and m_Position then stays
            // unsnapped.
            m_Parent = pParent;
            m_Position.Position = Position;
            m_Position.pCell = pCell;

            m_bPathActive = false;

            m_PositionList.Clear();
            m_Movement = Vector3.zero;
            m_MovePosition = m_Position;
            m_Path.Clear();

            if (m_Parent != null)
            {
                if (m_Position.pCell == null)
                {
                    m_Position.pCell = m_Parent.ClosestCell(m_Position.Position);
                }

                if (m_Position.pCell != null)
                {
                    m_Parent.SnapPointToCell(m_Position.pCell, ref m_Position.Position);
                    m_MovePosition = m_Position;
                    UpdateMoveToCallBack();

                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Teleports the agent. The current cell is kept when Position lies in its column;
        /// otherwise the closest cell is looked up. Then the path is cancelled and the point
        /// snapped. Unlike MoveStop, it reports nothing to a pending result callback.
        /// </summary>
        public bool SetPosition(Vector3 Position)
        {
            if (m_Parent != null)
            {
                if (m_Position.pCell == null)
                {
                    m_Position.pCell = m_Parent.ClosestCell(Position);
                }

                if (m_Position.pCell != null)
                {
                    if(!m_Position.pCell.IsPointInCellCollumn(Position, 0f))
                        m_Position.pCell = m_Parent.ClosestCell(Position);

                    if (m_Position.pCell == null)
                        return false;


                    m_bPathActive = false;

                    m_PositionList.Clear();
                    m_Movement = Vector3.zero;
                    m_Position.Position = Position;
                    m_Parent.SnapPointToCell(m_Position.pCell, ref m_Position.Position);
                    m_MovePosition = m_Position;
                    m_Path.Clear();
                    UpdateMoveToCallBack();

                    return true;
                }
            }

            return false;
        }
        // 느리므로, 꼭 필요 할때만 사용한다. 
        public CNaviCell GetCell()
        {
            // Returns the cached cell without any lookup, and only once a mesh is attached.
            if (m_Parent != null)
                return m_Position.pCell;

            return null;
        }
        // 느리므로, 꼭 필요 할때만 사용한다. 
        public CNaviCell GetCell(int CellIdx)
        {
            if (m_Parent != null)
                return m_Parent.GetCell(CellIdx);

            return null;
        }
        /// <summary>
        /// Precondition: m_Parent is set, since it is used whenever pCell is null or misses
        /// Position. A null cell falls back to ClosestCell, and a cell whose column lacks Position
        /// falls back to FindCell; null means neither found one.
        /// </summary>
        public CNaviCell GetCell(Vector3 Position, CNaviCell pCell)
        {
            if (pCell == null)
            {                
                pCell = m_Parent.ClosestCell(Position);
                if (pCell == null)
                {
                    return null;
                }
            }
            else if (!pCell.IsPointInCellCollumn(Position, 0f))
            {
                pCell = m_Parent.FindCell(Position);
                if (pCell == null)
                {
                    return null;
                }
            }

            return pCell;
        }
        public bool IsPause()
        {
            return m_bPause;
        }
        /// <summary>
        /// True only when snapping Position onto its closest cell leaves it where it was; Unity's
        /// Vector3 equality allows a tiny tolerance.
        /// </summary>
        public bool IsMoveToPosition(Vector3 Position)
        {
            Vector3 MovePosition = Position;

            if (m_Parent != null)
            {                
                CNaviCell pCell = m_Parent.ClosestCell(MovePosition);
                if (pCell == null)
                {
                    return false;
                }
                m_Parent.SnapPointToCell(pCell, ref MovePosition);

                if(Position != MovePosition)
                    return false;

                return true;
            }

            return false;
        }
		// 목표지점까지 이동
		// 목표지점까지 이동이 안되면(갈수 없는곳임), 현재 위치에서 가장 가까운 지점까지 이동한다
        public _Position? MoveToPosition(_Position Position, ref _Position MovePosition, bool bClear, Action<bool> MoveToPositionCallBack)
        {
            // Resolves and snaps the target, writing it back through MovePosition. It then queues
            // the target alone when Position sees it, or the waypoints of a built path; bClear
            // false appends to the existing queue. Returns the snapped target, or null with the
            // queue untouched when no cell or path exists; a missing cell also resets MovePosition
            // to Position.
            if (m_Parent != null)
            {
                MovePosition.pCell = GetCell(MovePosition.Position, MovePosition.pCell);
                if (MovePosition.pCell == null)
                {
                    MovePosition = Position;
                    return null;
                }
                m_Parent.SnapPointToCell(MovePosition.pCell, ref MovePosition.Position);
                                
                if (m_Parent.IsLineOfSight(Position.pCell, Position.Position, MovePosition.pCell, MovePosition.Position))
                {
					m_bPathActive = true;
					if(bClear)                    
						m_PositionList.Clear();
					m_PositionList.Add(MovePosition);
					m_Movement = Vector3.zero;
					// A target closer than the threshold still queues a waypoint but fires no
					// start callback. The new result callback is installed after the old one is
					// told false, and Update reports true to it once the queue empties.
					if(Vector3.Distance(Position.Position, MovePosition.Position) >= _MOVEMENT_THRESHOLD) //< 계산오차때문에, 아주 가까운 거리도 움직이는 상황이 존재함.
						StartMoveToCallBack(MoveToPositionCallBack);
					else
					{
						if (m_MoveToPositionCallBack != null)
							m_MoveToPositionCallBack(false);
						m_MoveToPositionCallBack = MoveToPositionCallBack;
					}

                    return MovePosition;
                }
                else
                {
                    // BuildPath fills the shared m_Path; GetFurthestVisiblePointList then appends
                    // its waypoints to m_PositionList after the optional clear.
                    bool bSucceeded = m_Parent.BuildPath(m_Path, Position.pCell, Position.Position, MovePosition.pCell, MovePosition.Position);
                    if (bSucceeded)
                    {
						m_bPathActive = true;
						if(bClear)
							m_PositionList.Clear();

						m_Path.GetFurthestVisiblePointList(m_Parent, m_PositionList); //< 지나갈수있는 웨이포인트 추출
						m_Movement = Vector3.zero;
						StartMoveToCallBack(MoveToPositionCallBack);

                        return MovePosition;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Moves from the current position, replacing any queued route; m_MovePosition receives the
        /// snapped target.
        /// </summary>
        public _Position? MoveToPosition(Vector3 Position, CNaviCell pCell, Action<bool> MoveToPositionCallBack)
        {
            m_MovePosition.Position = Position;
            m_MovePosition.pCell = pCell;

            //< MoveFinder 이동시작
            return MoveToPosition(m_Position, ref m_MovePosition, true, MoveToPositionCallBack);
        }
        /// <summary>
        /// Queues two legs, from the current position to Position and then on to MovePosition, and
        /// raises m_AdjustSpeed so the whole route takes as long as the second leg alone would at
        /// m_Speed. Example: speed 2, first leg 3 and second leg 1 give W 4, Distance 1 and
        /// AdjustSpeed 8, so 4 units take 0.5 s, the time 1 unit takes at speed 2.
        /// </summary>
        public _Position? MoveToPositionEx(Vector3 Position, Vector3 MovePosition, CNaviCell pCell, CNaviCell pMoveCell, Action<bool> MoveToPositionCallBack)
        {
            m_AdjustSpeed = m_Speed;

            m_AdjustPosition.Position = Position;
            m_AdjustPosition.pCell = pCell;
            // Both legs form one move, so the start callback fires at most once.
            Action StartCallBack = m_MoveStartCallBack;
            bool bStarted = false;
            // Every exit path below restores the saved listener.
            m_MoveStartCallBack = () => { if (!bStarted && StartCallBack != null) StartCallBack(); bStarted = true; };
            //< 1. 현재위치 to Dest
            _Position? ResultModel = MoveToPosition(m_Position, ref m_AdjustPosition, true, MoveToPositionCallBack);
            if (ResultModel.HasValue)
            {
                // Length of the first leg only, measured before the second leg is appended.
                float Distance = GetDistance();

                //< 2. Dest to 이동위치
                m_MovePosition.Position = MovePosition;
                m_MovePosition.pCell = pMoveCell;
                // The first leg already holds this same callback; take it back so the second leg
                // does not report false to it, and give it back if the second leg fails.
                Action<bool> FirstCallBack = DetachMovePositionCallBack();
                _Position? ResultAdjust = MoveToPosition(m_AdjustPosition, ref m_MovePosition, false, MoveToPositionCallBack);
                m_MoveStartCallBack = StartCallBack;
                if (ResultAdjust.HasValue)
                {
                    if (Distance > _MOVEMENT_THRESHOLD)
                    {
                        // Total route length; subtracting the first leg leaves the second leg's
                        // length, and a second leg under the threshold keeps the speed set at the
                        // top.
                        float W = GetDistance();
                        Distance = (W-Distance);
                        if (Distance > _MOVEMENT_THRESHOLD)
                        {
                            //< 보간!!
                            m_AdjustSpeed = (m_Speed * W) / Distance;
                        }
                    }

                    return m_MovePosition;
                }
                // The second leg failed but the first stays queued, so the first leg's callback is
                // given back.
                AttachMovePositionCallBack(FirstCallBack);
            }

            m_MoveStartCallBack = StartCallBack;
            return null;
        }
        /// <summary>
        /// Sums leg lengths from the current position through each queued waypoint; from (0,0,0)
        /// via (3,0,0) to (3,0,4) gives 3 + 4 = 7, and an empty queue gives zero.
        /// </summary>
        public float GetDistance()
        {
            float SumDistance = 0.0f;
            Vector3 PrevPosition = m_Position.Position;
            for (int i = 0; i < m_PositionList.Count; ++i)
            {
                SumDistance += Vector3.Distance(PrevPosition, m_PositionList[i].Position);
                PrevPosition = m_PositionList[i].Position;
            }
            return SumDistance;
        }

		// MovePosition에 대한 시선 처리에 대해서만 적용
		// MovePosition이 셀 밖에 있는경우는 셀의 끝 지점까지만 적용시킴
        public _Position? MoveToLineofSightPosition(Vector3 Position, CNaviCell pCell, Action<bool> MoveToPositionCallBack)
        {
            // The ref overload of IsLineOfSight may replace the target cell and point, and the
            // result is snapped. A result under the threshold resets m_MovePosition and returns
            // null without touching the queue or the callbacks; otherwise the queue is replaced by
            // that single point.
            if (m_Parent != null)
            {
                m_MovePosition.pCell = pCell;
				m_MovePosition.Position = Position;
					
	            if (m_Parent.IsLineOfSight(m_Position.pCell, m_Position.Position, ref m_MovePosition.pCell, ref m_MovePosition.Position))
	            {
	                m_Parent.SnapPointToCell(m_MovePosition.pCell, ref m_MovePosition.Position);
		
					if(Vector3.Distance( m_Position.Position, m_MovePosition.Position) < _MOVEMENT_THRESHOLD) 
					{
						m_MovePosition = m_Position;
						return null;
					}
		
		            m_bPathActive = true;
		            m_PositionList.Clear();
		            m_PositionList.Add(m_MovePosition);
		            m_Movement = Vector3.zero;
		            StartMoveToCallBack(MoveToPositionCallBack);
		
		            return m_MovePosition;
	            }
            }

            return null;
        }
		
		/// <summary>
		/// Checks sight from the current position to Position after resolving and snapping its
		/// cell; Vector3 is a struct, so the caller's value is not changed.
		/// </summary>
		public bool IsLineOfSight( Vector3 Position, CNaviCell pCell )
		{
			if( m_Parent != null )
			{
				pCell = GetCell( Position, pCell );
				if( pCell == null )
					return false;
				
				m_Parent.SnapPointToCell( pCell, ref Position );
				
				return m_Parent.IsLineOfSight( m_Position.pCell, m_Position.Position, pCell, Position );
			}
			
			return false;	
		}

		public virtual void Update(float ElapsedTime)
		{            
			// Paused agents, agents without a mesh and speeds below _SPEED_MIN, including zero or
			// negative ones, do not move at all.
			if(m_bPause) return;
			if(m_Parent == null) return;
			if(m_Speed < _SPEED_MIN) return;
			
	        // Largest step this frame; AdjustSpeed 2 and ElapsedTime 0.1 give 0.2.
	        float r = m_AdjustSpeed * ElapsedTime; // SPEED IS DISTANCE PER SECOND        

            _Position NextPosition;

            if (m_bPathActive)
            {
                if (m_PositionList.Count > 0)
                {
					// The step is recomputed toward the front waypoint each frame, so movement
					// added by Move does not carry over while waypoints remain.
					NextPosition = m_PositionList[0];
					
					m_Movement = NextPosition.Position;
					m_Movement -= m_Position.Position;					
				}
			}
			else
			{
				// Without a path, the movement from Move shrinks by m_Friction each frame before
				// it is applied, 1, 0.75, 0.5625 at the default, until the per-axis threshold
				// zeroes it.
				if(m_Movement == Vector3.zero)
					return;
				
				// Dampen Movement
					m_Movement *= m_Friction;
			}
	        
	        // Holds the vector's length. A longer step is scaled down to r, so a waypoint 1 away
	        // with r 0.2 is reached over five frames, plus one more frame in which the zero step
	        // pops it.
	        float LengthSquared = Vector3.Distance( Vector3.zero, m_Movement );
	        
	        if(LengthSquared > r)
	        {
	          m_Movement.Normalize();
	          m_Movement *= r; // SCALE BACK TO CAP SPEED          
	        }
	        

		        // Localize Movement
				// 아주 작은값은 0으로 처리하자
				if(Mathf.Abs(m_Movement[0]) < _MOVEMENT_THRESHOLD) m_Movement[0] = 0.0f;
				if(Mathf.Abs(m_Movement[1]) < _MOVEMENT_THRESHOLD) m_Movement[1] = 0.0f;
				if(Mathf.Abs(m_Movement[2]) < _MOVEMENT_THRESHOLD) m_Movement[2] = 0.0f;	
	        
	        	// Only the x and z components decide whether to move; a step with only y left
	        	// counts as arrival.
	        	if(m_Movement[0] != 0.0f || m_Movement[2] != 0.0f)
	        	{
					// 이동 가능한 거리 구하기
	        		Vector3 NewPos = m_Position.Position + m_Movement;
					CNaviCell pCell = null;
	        		// The mesh may change NewPos and fills pCell with the cell the agent ends in.
	        		m_Parent.ResolveMotionOnMesh( m_Position.Position, m_Position.pCell, ref NewPos, ref pCell,  _MOVEMENT_THRESHOLD );
	        
		            m_Position.Position = NewPos;
					m_Position.pCell = pCell;					
					// Within Update, the update listener fires only on frames that actually move.
					UpdateMoveToCallBack();
				}
				else if(m_bPathActive) 
				{                	
					// 아주 작은 양을 이동하려 할때, 이동확인할 웨이포인트를 건너뜀.(transform이 계속 일어남)
				 	// 현재 위치 이동 처리
                    if (m_PositionList.Count > 0)
                    {
                        // Lands exactly on the waypoint and drops it, so the next frame aims at
                        // the following one.
                        _Position CurPosition = m_PositionList[0];
						m_Position.Position = CurPosition.Position;	
	                    m_PositionList.Remove(CurPosition);
	                }
					
					// Emptying the queue ends the move and reports success to the result callback.
					if(m_PositionList.Count==0)
					{					
						m_bPathActive = false;
						EndMoveToCallBack(true);
					}
					m_Movement = Vector3.zero;
				}
		}
        // 현재 위치에서 Movement만큼만 이동
        public void Move(Vector3 Movement)
        {
            // Accumulates; while a path with waypoints is active, Update overwrites it instead of
            // applying it.
            m_Movement += Movement;
        }
		/// <summary>
		/// Cancels the route at the current spot, then runs the end listener and reports false to
		/// the pending result callback.
		/// </summary>
		public void MoveStop()
		{
			SetPosition(Position());
			EndMoveToCallBack(false); 			
		}
        /// <summary>
        /// Speeds between zero and _SPEED_MIN are raised to it, so 0.005 becomes 0.01; zero or
        /// negative speeds are kept, and Update then stands still. This also undoes any
        /// MoveToPositionEx speed-up.
        /// </summary>
        public void SetSpeed(float Speed){ m_Speed = (Speed > 0.0f && Speed < _SPEED_MIN) ? _SPEED_MIN : Speed; m_AdjustSpeed = m_Speed; }
        public float GetSpeed(){ return m_Speed; }
		public void SetFriction(float Friction){ m_Friction = Friction; }
        
        public Vector3 Movement(){ return m_Movement; }
        /// <summary>
        /// True while waypoints remain or unspent movement is left.
        /// </summary>
        public bool IsMovement(){ return (m_PositionList.Count > 0) || (m_Movement != Vector3.zero); }
        public Vector3 Position(){ return m_Position.Position; }
        public CNaviCell PositionCell() { return m_Position.pCell; }

        public Vector3 MovePosition() { return m_MovePosition.Position; }
        public CNaviCell MovePositionCell() { return m_MovePosition.pCell; }

        public void AttachMovePositionCallBack(Action<bool> MoveToPositionCallBack) { m_MoveToPositionCallBack = MoveToPositionCallBack; }
        /// <summary>
        /// Hands over the pending result callback and clears it, so nothing reports to it until it
        /// is attached again.
        /// </summary>
        public Action<bool> DetachMovePositionCallBack() 
        {
            if (m_MoveToPositionCallBack != null)
            {
                Action<bool> MoveToPositionCallBack = m_MoveToPositionCallBack;
                m_MoveToPositionCallBack = null;

                return MoveToPositionCallBack;
            }

            return null; 
        }

        /// <summary>
        /// Resuming while still moving fires the start listener again; pausing fires nothing.
        /// </summary>
        public void UpdatePause(bool bPause)
        {
            if (m_bPause && bPause == false)
            {
                if (IsMovement())
                {
                    if (m_MoveStartCallBack != null)
                        m_MoveStartCallBack();
                }
            }

            m_bPause = bPause;            
        }


        /// <summary>
        /// Runs the same resolve, sight and BuildPath steps as MoveToPosition, but returns the
        /// waypoints in a new list instead of queueing them; it still overwrites the shared m_Path.
        /// Returns null when no cell or path is found.
        /// </summary>
        private List<_Position> GetMoveToPositionList(_Position Position, _Position MovePosition)
		{
            List<_Position> PositionList = null;
            
            if (m_Parent != null)
            {
                MovePosition.pCell = GetCell(MovePosition.Position, MovePosition.pCell);
                if (MovePosition.pCell == null)
                {
                    MovePosition = Position;
                    return null;
                }
                m_Parent.SnapPointToCell(MovePosition.pCell, ref MovePosition.Position);

                if (m_Parent.IsLineOfSight(Position.pCell, Position.Position, MovePosition.pCell, MovePosition.Position))
                {
                    if (PositionList == null)
                        PositionList = new List<_Position>();

                    PositionList.Add(MovePosition);
                    return PositionList;
                }
                else
                {
                    bool bSucceeded = m_Parent.BuildPath(m_Path, Position.pCell, Position.Position, MovePosition.pCell, MovePosition.Position);
                    if (bSucceeded)
                    {
                        if (PositionList == null)
                            PositionList = new List<_Position>();

                        m_Path.GetFurthestVisiblePointList(m_Parent, PositionList); //< 지나갈수있는 웨이포인트 추출

                        return PositionList;
                    }
                }
            }
            

            return null;
		}

        /// <summary>
        /// Previews a route by replaying Update's stepping on a copy of the current position, with
        /// MoveSpeed as a fixed step length per iteration, and returns every resolved step. Returns
        /// null when there is no route or nothing moves; the live queue and position stay as they
        /// are.
        /// </summary>
        public List<_Position> GetMoveToPositionList(_Position MovePosition, float MoveSpeed = 10.0f)
		{
            if (m_Parent == null)
                return null;

            List<_Position> PositionList = GetMoveToPositionList(m_Position, MovePosition);
            if (PositionList == null)
                return null;

            if (PositionList.Count <= 0)
                return null;

            bool bPathActive = true;
            Vector3 Movement = Vector3.zero;
            _Position CurPosition = m_Position;
            List<_Position> PositionMovementList = null;
			while(PositionList.Count > 0)
			{                
                if (bPathActive)
                {
                    if (PositionList.Count > 0)
                    {
                        Movement = PositionList[0].Position;
                        Movement -= CurPosition.Position;
                    }
                }
                else
                {
                    if (Movement == Vector3.zero)
                        return PositionMovementList;

                    // Dampen Movement
                    Movement *= _FRICTION;
                }

                float LengthSquared = Vector3.Distance(Vector3.zero, Movement);

                if (LengthSquared > MoveSpeed)
                {
                    Movement.Normalize();
                    Movement *= MoveSpeed; // SCALE BACK TO CAP SPEED          
                }


                // Localize Movement
                // 아주 작은값은 0으로 처리하자
                if (Mathf.Abs(Movement[0]) < _MOVEMENT_THRESHOLD) Movement[0] = 0.0f;
                if (Mathf.Abs(Movement[1]) < _MOVEMENT_THRESHOLD) Movement[1] = 0.0f;
                if (Mathf.Abs(Movement[2]) < _MOVEMENT_THRESHOLD) Movement[2] = 0.0f;

                if (Movement[0] != 0.0f || Movement[2] != 0.0f)
                {
                    // 이동 가능한 거리 구하기
                    Vector3 NewPos = CurPosition.Position + Movement;
                    CNaviCell pCell = null;
                    m_Parent.ResolveMotionOnMesh(CurPosition.Position, CurPosition.pCell, ref NewPos, ref pCell, _MOVEMENT_THRESHOLD);

                    CurPosition.Position = NewPos;
                    CurPosition.pCell = pCell;

                    if (PositionMovementList == null)
                        PositionMovementList = new List<_Position>();

                    // Only real steps are recorded; the iteration that pops a waypoint adds
                    // nothing. One waypoint 25 away in sight, with MoveSpeed 10 and no mesh
                    // correction, gives steps of 10, 10 and 5, so three entries.
                    PositionMovementList.Add(CurPosition);
                }
                else if (bPathActive)
                {
                    // 아주 작은 양을 이동하려 할때, 이동확인할 웨이포인트를 건너뜀.(transform이 계속 일어남)
                    // 현재 위치 이동 처리
                    if (PositionList.Count > 0)
                    {
                        _Position NextPosition = PositionList[0];
                        CurPosition.Position = NextPosition.Position;
                        PositionList.Remove(NextPosition);
                    }

                    // The loop ends once the last waypoint is popped.
                    if (PositionList.Count == 0)                    
                        bPathActive = false;                                            

                    Movement = Vector3.zero;
                }
            }

            return PositionMovementList;
		}
    }
}
