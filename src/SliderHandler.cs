/*
 * Outside Easy mode, the gauge sweeps between 0 and 1 at 0.8 per second and reverses at each end;
 * in Easy mode the player sets it. GameManager reads the value at release.
 */
using UnityEngine;

public class SliderHandler : MonoBehaviour {

	public GameManager GM;
	public UISlider slider;

	private bool isIncrese = true;
	private bool isManualSlide = true;
	private float sliderSpeed = 0.8f;

	// Use this for initialization
	void Start () {
		isManualSlide = GM.isEasyMode;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isManualSlide) {
			if(!isIncrese) {
				slider.value -= Time.deltaTime*sliderSpeed;
			} else if(isIncrese) {
				slider.value += Time.deltaTime*sliderSpeed;
			}
			if(isIncrese && slider.value >= 1) {
				isIncrese = false;
			} else if(!isIncrese && slider.value <= 0) {
				isIncrese = true;
			}
		}

	}
	public void OnValueChanged() {
	}
}
