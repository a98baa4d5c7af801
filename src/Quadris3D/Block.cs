/*
 * Animates and restyles one grid block in local space. MoveFrom jumps the block to another
 * transform's local position, and a coroutine slides it back to where it was, with isMoving
 * guarding the slide until it ends. SetTile swaps which named child is shown, and the visibility
 * checks cast a ray from the main camera to see whether this block is hit first.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Quadris3D
{
	public class Block : MonoBehaviour {

		// 格子移动完毕的原本位置
		Vector3 oldPosition;

		// 格子是否正在移动
		bool isMoving;

		public int x; // x 轴小方块
		public int y; // y 轴小方块
		public int z; // z 轴小方块
	    
		#region unity functions

		// Use this for initialization
		void Start () {
			oldPosition = transform.localPosition; // 记录格子初始化位置
	        isMoving = false;
		}
		
		// Update is called once per frame
		void Update () {
	    
		}

		#endregion

		#region private functions

		// 移动到目标位置
		IEnumerator MoveToPos(float t, Vector3 fromPos)
		{
			// Transition animation
			transform.localPosition = Vector3.Lerp(fromPos, oldPosition, t);

	        yield return new WaitForSeconds(0.01f);

			// Steps of 0.05 run t from 0 to 1.05, 22 positions about 0.01 s apart; Lerp clamps the
			// last to oldPosition, and only then is isMoving cleared.
			if (t <= 1f) {
				StartCoroutine(MoveToPos(t + 0.05f, fromPos));
			} else {
	            isMoving = false;
	        }
		}

		#endregion

		#region public functions

		// 等比例移动到目标坐标
		public void MoveFrom(Transform moveTo)
		{
			// Calls that arrive mid-slide are ignored, so the running slide finishes at its own
			// destination.
			if (isMoving) {
				return;
			}

			oldPosition = this.transform.localPosition;

			this.transform.localPosition = moveTo.localPosition;
	        isMoving = true;
			StartCoroutine(MoveToPos(0f, moveTo.localPosition));
		}

		// 角度偏移
		public void Rotate(Vector3 angle)
		{
			transform.localRotation = Quaternion.Euler(angle);
		}

		// 设置材质
		public void SetMaterial(Material mat)
		{
			var mr = GetComponentsInChildren<MeshRenderer>(false).FirstOrDefault(); // 找到格子或者炸弹

			if (mr == null) {
				return;
			}

			mr.material = mat;
		}

		// 切换格子模式或者炸弹模式
		public void SetTile(TileType tile)
		{

			// The query is lazy and is evaluated at the loop below, before any child is toggled,
			// so it lists only the children shown right now.
			var objects = GetComponentsInChildren<Transform>(false) // 找到当前显示的子对象
				.Where(v => v != transform)
				.Select(v => v.gameObject);

			var tileObjects = GetComponentsInChildren<Transform>(true) // 找到与格子类型同名的子对象
				.Where (v => v.name == tile.ToString())
				.Select(v => v.gameObject);

			// 如果找到了目标类型，把当前显示的子对象全都关闭
			if (tileObjects.Count() != 0) {
				foreach(GameObject obj in objects)
				{
					obj.SetActive(false);
				}
			}

			// 显示目标类型
			if (tileObjects.Count() != 0) {
				foreach(GameObject obj in tileObjects)
				{
					obj.SetActive(true);
				}
			}
		}

		public Vector3 GetScreenCoord()
		{
			return Camera.main.WorldToScreenPoint(transform.position);
		}

		public bool isVisibleAtPoint(Vector2 coord) { // 是否是可视的
			Ray ray = Camera.main.ScreenPointToRay(coord);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit)) {
				var gameObj = hit.transform.gameObject;
				var trans = transform.FindChild(gameObj.name);

				// When the hit object is neither this block nor a direct child with that name,
				// FindChild yields null, and the exception is swallowed, giving false.
				try {
					return transform.gameObject == hit.transform.gameObject || trans.gameObject == gameObj;
				} catch(System.Exception) {}

				return false;
			}

			return false;
		}

		public bool isVisible()
		{
			return isVisibleAtPoint(GetScreenCoord());
		}

		#endregion
	}

}
