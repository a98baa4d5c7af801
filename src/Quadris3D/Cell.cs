/*
 * Wraps one grid cell's instantiated object and mirrors its state. Setters return the cell for
 * chaining and forward to the object's Block component through SendMessage, but only while the
 * cell is on. isOn and isSelected are routed through SetActive and SetSelected, and selecting
 * swaps between the Origin and OriginSelected tiles unless the cell holds a bomb.
 */
using UnityEngine;

namespace Quadris3D {
	public class Cell {

	    public GameObject live; // 格子本身的游戏逻辑对象
		private bool ison = true;   // 是否激活
		private bool isselected = false;    // 是否选中
		public int u = 0;
		public int v = 0;

		// 当前的x,y,z
		public int x;
		public int y;
		public int z;

		public bool isHighLighted = false;
		public bool isMoving = false;
		public Vector3 angle;
	    
	    // 格子类型
		public TileType tile; // 格子类型
	    private Block block; // 小格子

		public bool isOn {
			get {
				return ison;
			}
			set {
				SetActive(value);
			}
		}

		public bool isSelected {
			get {
				return isselected;
			}
			set {
				SetSelected(value);
			}
		}

		public Cell (Vector3 pos, Transform parent, GameObject prefab, TileType originTile, int x, int y, int z, int u) {
			this.GenerateCell(pos, parent, prefab); // 产生游戏对象
			block = this.live.GetComponent<Block>(); // 找到Block组件
			block.x = x;
			block.y = y;
			block.z = z;

			this.x = x;
			this.y = y;
			this.z = z;
			this.ison = true;
			this.isSelected = false;
			this.angle = new Vector3();

			this.isHighLighted = false;
			this.isMoving = false;

			this.u = u;
			this.v = y; // v 为 y 值，显示平面
			// This runs after isSelected, so originTile overrides the Origin tile set just above.
			SetTile(originTile);
		}

		private void GenerateCell(Vector3 coordinate, Transform parent, GameObject prefab)
		{
			// 初始化游戏对象
			live = GameObject.Instantiate(prefab);

			// 把父类设置给格子
			live.transform.SetParent(parent);

	        // 设置物体的坐标
			live.transform.localPosition = coordinate;
		}

		#region

		public Vector3 GetScreenCoord() {
			if (block == null) {
				return Vector3.zero;
			}

			return block.GetScreenCoord();
		}

		/// <summary>
		/// With no Block component the cell is treated as visible, just as GetScreenCoord falls
		/// back to the zero vector.
		/// </summary>
		public bool isVisibleAtPoint(Vector2 coord) {
			if (block == null) {
				return true;
			}

			return block.isVisibleAtPoint(coord);
		}

		public bool isVisible() {
			if (block == null) {
				return true;
			}

			return block.isVisible();
		}

		#endregion

		/// <summary>
		/// The angle is stored even while the cell is off, but the object is rotated only when the
		/// cell is on.
		/// </summary>
		public Cell Rotate(Vector3 angle) {
			this.angle = angle;

			// 转动单元格
			if(isOn)
				live.SendMessage("Rotate", angle);

			return this;
		}

		public Cell MoveFrom(Transform from)
		{
			if(isOn)
				live.SendMessage("MoveFrom", from);

			return this;
		}

		public Cell SetActive(bool isOn) {
			ison = isOn;
			live.SetActive(isOn);
			return this;
		}

		public Cell SetSelected(bool isselect) {
			isselected = isselect;

			// A bomb cell keeps its Bomb tile through selection changes; swapping it would also
			// stop isBomb from matching.
			if (!isBomb()) {
				SetTile(isselect ? TileType.OriginSelected : TileType.Origin);
			}

			return this;
		}

		// 设置材质
		public Cell SetMaterial(Material mat) {
			if (isOn) {
				live.SendMessage("SetMaterial", mat);
			}

			return this;
		}

		/// <summary>
		/// While the cell is off the tile field is left unchanged, so isBomb keeps reporting the
		/// last tile set while it was on.
		/// </summary>
		public Cell SetTile(TileType tile) {
			if (isOn) {
				live.SendMessage("SetTile", tile);
				this.tile = tile;
			}
			return this;
		}

		internal bool isBomb()
		{
			return tile == TileType.Bomb;
		}
	}
}
