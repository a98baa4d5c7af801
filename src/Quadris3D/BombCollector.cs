/*
 * Tracks bombs the player picks up: CollectBombs raises BombCollect, counts the bomb, spawns it
 * under bombPlace at the chosen cell's object and sends it sliding onto bombPlace, while Explode
 * sets the held bomb off, forgets it and raises BombDroped.
 */
using System;
using UnityEngine;

namespace Quadris3D {
	public class BombCollector {
		
		public event EventHandler BombDroped;
		public event EventHandler BombCollect;

		public int mybombs;
		public GameObject bombPrefab;
		public Transform bombPlace;
		public GameObject bomb;
		
		public BombCollector(GameObject bombPrefab, Transform bombPlace) {
			
			this.mybombs = 0;
			this.bombPrefab = bombPrefab;
			this.bombPlace = bombPlace;
		}

		/// <summary>
		/// Needs a held bomb; afterwards bomb is null, so SetActive and ReturnBomb must wait for
		/// another CollectBombs.
		/// </summary>
		public void Explode () {

			// 爆炸
			bomb.SendMessage ("Explode", 0.3f);

			// 把现在自己收到的炸弹设为空
			bomb = null;

			if(BombDroped != null) {
				BombDroped(this, new FieldEventArgs());
			}
		}

		public void SetActive(bool active) {

			// 给炸弹渲染
			bomb.SetActive(active);
		}

		public void ReturnBomb () {
			// 激活炸弹, 并移动到父对象的位置
			bomb.SetActive(true);
			
			bomb.SendMessage("MoveTo");
		}

		public void CollectBombs(Cell sel) {

			// 炸弹捡起事件
			if(BombCollect != null) {
				BombCollect(this, new FieldEventArgs());
			}

			// 炸弹数加1
			mybombs++;

			// 生成炸弹
			bomb = UnityEngine.Object.Instantiate (bombPrefab);
			bomb.transform.parent = bombPlace;
			bomb.transform.position = sel.live.transform.position;

			// 显示炸弹
			ReturnBomb();
		}
	}

}
