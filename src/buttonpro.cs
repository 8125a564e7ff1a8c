using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//добавляется к игровым объектам, которые будут служить кнопками

public class buttonpro : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	
	[HideInInspector]
	public bool Active{			//установка состояния кнопки
		get{
			return active;
		}
		set{
			if(!isInit){
				getImagesData();
				isInit=true;
			}
			active=value;
			if(value==false){			// если кнопка отключена
				currentImage.raycastTarget=false;			//отключить обработку нажатий
				// State 1 is the press colour, reused here to show the disabled look.
				setTargetGraphicColor(1);
			}else{
				currentImage.raycastTarget=true;
				setTargetGraphicColor(2);
			}
		}
	}
	
	private bool active;			//bool для активации кнопки
	private bool isInit;			//флаг проверки инициализации кнопки
		
	public bool activeOnAwake=true;		//переменная для активации кнопки во время awake

	public targetGraphicsStruct[] targetImages;			//изображения, цвет которых стоит сменить при нажатии кнопки

	public UnityEvent touchDown, touchUp;			//по нажатию на кнопку
	
	private Image currentImage;
	public void Awake(){		//действия при открытии сцены
		if(!isInit)awakeInit();
	}
	
	private void awakeInit(){		//активация кнопки
	    getImagesData();

		if(activeOnAwake){Active=true;}else{Active=false;}	//проверка состояния bool(включена кнопка или выключена)

		isInit = true;//сообщить о том, что проверка уже проведена
	}

	/// <summary>
	/// 0 stores the current colours as start colours, 1 applies pressColor, 2 restores the start
	/// colours. Must run with 0 before 2, or the start colours are default.
	/// </summary>
	public void setTargetGraphicColor (int stateNumber) {//метод смены цвета изображений по состоянию кнопки
		switch (stateNumber) {
		case 0:
			if(targetImages.Length>0){
				for(int i=0;i<targetImages.Length;i++){
					if(targetImages[i].targetGraphic!=null){
						targetImages[i].startColor = targetImages[i].targetGraphic.color;
					}
				}
			}
			break;
		case 1:
			if(targetImages.Length>0){
				for(int i=0;i<targetImages.Length;i++){
					if(targetImages[i].targetGraphic!=null){
						targetImages[i].targetGraphic.color = targetImages[i].pressColor;
					}
				}
			}
			break;
		case 2:
			if(targetImages.Length>0){
				for(int i=0;i<targetImages.Length;i++){
					if(targetImages[i].targetGraphic!=null){
						targetImages[i].targetGraphic.color = targetImages[i].startColor;
					}
				}
			}
			break;
		}
	}

	private void getImagesData(){
		// Requires an Image on the same object; the Active setter uses it to turn raycasts on and
		// off.
		currentImage = GetComponent<Image>();
		setTargetGraphicColor(0);
	}

	public void OnPointerDown (PointerEventData eventData) {	//метод, отслеживающий нажатия кнопки
		// Inactive buttons ignore input even if raycastTarget was turned back on elsewhere.
		if(active){
			 setTargetGraphicColor(1);
			touchDown.Invoke();
		}
	}

	public void OnPointerUp (PointerEventData eventData) {		//метод, отслеживающий отпускание кнопки
		if(active){
			setTargetGraphicColor(2);
			touchUp.Invoke();
		}
	}
}

[System.Serializable]		//структура для отображения полей в Inspector
public struct targetGraphicsStruct{
	public Image targetGraphic;
	/// <summary>
	/// Filled at run time from the graphic's colour, so it is hidden from the inspector.
	/// </summary>
	[HideInInspector]
	public Color startColor;
	public Color pressColor;
}
