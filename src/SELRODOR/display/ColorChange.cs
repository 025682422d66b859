/*
 * Fades a material toward one entry of colors at a time and moves to the next entry each time the
 * linked RotateObject completes a full turn. Start subscribes and seeds the fade from the
 * material's current color; Update eases toward the target each frame.
 */
using UnityEngine;

namespace SELRODOR.display{
	public class ColorChange : MonoBehaviour {
		
		public Material materialToChangeColor;
		public RotateObject objetctToRotate;
		
		protected int _indexColor;
		public Vector3[] colors;
		protected Vector3 _colorTochange;
		protected Vector3 _lastColorChanged;
		
		// Use this for initialization
		void Start () {
			if (materialToChangeColor != null && objetctToRotate != null && colors.Length > 0){
				objetctToRotate.AddOnRotateCompleteEventHandler(new RotateObject.OnRotateComplete(changeColor));
				_lastColorChanged = colorToVector3(materialToChangeColor.color);
			}
			// Run once here even without a subscription; the index is incremented before use, so
			// the first target is colors[1], or colors[0] when there is one entry.
			changeColor();
			
		}
		
		void OnDestroy () {
			// A new delegate for the same method and instance compares equal, so this removes the
			// one added in Start.
			if (objetctToRotate != null) objetctToRotate.RemoveOnRotateCompleteEventHandler(new RotateObject.OnRotateComplete(changeColor));
		}
		
		Vector3 colorToVector3(Color cor){
			return new Vector3(cor.r, cor.g, cor.b);
		}
		
		void changeColor(){
			if (colors.Length == 0) return;
			_indexColor++;
			if (_indexColor >= colors.Length){
				_indexColor = 0;
			}
			_colorTochange = colors[_indexColor];
		}
		
		// Update is called once per frame
		void Update () {
			// Each frame covers deltaTime * 3 of the remaining gap, e.g. 6% at 0.02 s, so the
			// color approaches the target ever more slowly.
			_lastColorChanged = Vector3.Lerp(_lastColorChanged, _colorTochange, 1f * Time.deltaTime * 3f);
			Color color = new Color(_lastColorChanged.x, _lastColorChanged.y, _lastColorChanged.z);
			if (materialToChangeColor != null) materialToChangeColor.color = color;
		}
	}

}
