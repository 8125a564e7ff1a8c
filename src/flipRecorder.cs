using UnityEngine;

/// <summary>
/// Records hero poses and sound cues each FixedUpdate into fixed buffers, then plays them back at
/// one pose per tick.
/// </summary>
public class flipRecorder : MonoBehaviour {
	public static flipRecorder instance;
	ParticleSystem landingEffect;
	int maxFrames = 1000;	//максимальное кол-во записываемых кадров
	public bool resizeFrames;
	public Transform[] heroTransformPart;		//transform частей тела героя
	Vector3[] pelvisPositionRecordedFrames;		//запись позиций таза героя
	Quaternion[] pelvisRotationRecordedFrames;	//запись поворотов таза героя
	Quaternion[,] rotationRecorded;	//запись поворотов всех частей тела в каждом кадре
	const int maxAudioEffects = 10;	//max кол-во записываемых эффектов зв. в одном трюке
	int[] audioEffectNumber = new int[maxAudioEffects];	//массив для записи номеров эффектов
	float[] audioEffectVolume = new float[maxAudioEffects];		//запись громкости эффекта
	int[] audioEffectFrame = new int[maxAudioEffects]; 		//запись кадра, на котором эффект начнет проигрываться
	public bool isRecording;		//записываются ли в данный момент данные для повтора
	public bool isShow;		//показывается ли в данный момент повтор
	int frameCount;		//кол-во записанных кадров
	int frameCountShow;		//номер показываемого кадра
	public Vector3 startVectorCamera,cameraDistance;	
	public Quaternion startRotCamera;
	int audioEffectRecorded;		//кол-во записанных эффектов
	int audioEffectShowed;		//кол-во проигранных эффектов
	void Awake () {
		instance = this;
		pelvisPositionRecordedFrames = new Vector3[maxFrames];
		pelvisRotationRecordedFrames = new Quaternion[maxFrames];
		// The second dimension, 20, must cover heroTransformPart.Length, which is also fixed at 20
		// here.
		rotationRecorded = new  Quaternion[maxFrames, 20];
		// Replaces whatever the inspector assigned; record and showRecordedFlip fill it.
		heroTransformPart = new Transform[20];
	}
	void OnDisable () {
		instance = null;
	}
	/// <summary>
	/// Skips transformPart[0]: slot i takes source i+1, so the caller's array needs at least 21
	/// entries.
	/// </summary>
	public void record (Transform[] transformPart) {	//запуск записи
		int j = 0;
		for (int i = 0; i < heroTransformPart.Length; i++) {
			if (i == 0) {
				j++;
			}
			heroTransformPart[i] = transformPart[j];
			j++;
		}
		audioEffectRecorded = 0;
		frameCount = 0;
		isRecording = true;
	}
	public void showRecordedFlip (Transform[] transformPart) {	//запуск проигрывания
		int j = 0;
		for (int i = 0; i < heroTransformPart.Length; i++) {
			if (i == 0) {
				j++;
			}
			heroTransformPart[i] = transformPart[j];
			j++;
		}
		frameCountShow = 0;

		// Applies the first pose immediately so the hero does not show its live pose for one tick
		// before playback starts.
		if (frameCountShow < frameCount) {	//если номер проигрываемого кадра меньше чем общее кол-во записанных кадров
			heroTransformPart[0].position = pelvisPositionRecordedFrames[frameCountShow];		//позиция таза героя
			heroTransformPart[0].rotation = pelvisRotationRecordedFrames[frameCountShow];	//ротация таза героя
			for (int i = 1; i < heroTransformPart.Length; i++) {	//поворот всех частей тела героя, кроме таза
				heroTransformPart[i].rotation = rotationRecorded[frameCountShow, i];
			}
			frameCountShow++;
		}
		audioEffectShowed = 0;
		isShow = true;	//флаг проигрывания
	}
	void FixedUpdate () {
		if (isRecording) {  	//если идет запись
			if (frameCount < maxFrames) {		//если не набралось максимальное кол-во кадров
				pelvisPositionRecordedFrames [frameCount] = heroTransformPart [0].position;
				pelvisRotationRecordedFrames [frameCount] = heroTransformPart [0].rotation;
				for (int i = 1; i < heroTransformPart.Length; i++) {
					rotationRecorded [frameCount, i] = heroTransformPart [i].rotation;
				}
				// Rolling window: at 60 frames the newest 30 are shifted down and recording goes
				// on from frame 30, so only about the last 30 to 60 frames are kept.
				if (resizeFrames && frameCount == 59) {
					for (int i = 0; i <= 29; i++) {
						pelvisPositionRecordedFrames [i] = pelvisPositionRecordedFrames [i + 30];
						pelvisRotationRecordedFrames [i] = pelvisRotationRecordedFrames [i + 30];					
						for (int j = 1; j < heroTransformPart.Length; j++) {
							rotationRecorded [i, j] = rotationRecorded [i + 30, j];
						}
					}
					// Cues move with their frames; those before the kept window are dropped.
					int keptCues = 0;
					for (int i = 0; i < audioEffectRecorded; i++) {
						if (audioEffectFrame [i] >= 30) {
							audioEffectNumber [keptCues] = audioEffectNumber [i];
							audioEffectVolume [keptCues] = audioEffectVolume [i];
							audioEffectFrame [keptCues] = audioEffectFrame [i] - 30;
							keptCues++;
						}
					}
					audioEffectRecorded = keptCues;
					frameCount = 29;
				}
				
				frameCount++;
			} else {	//конец записи
				isRecording = false;
			}
		}
		if (isShow) {	//если идет проигрывания
			if (frameCountShow < frameCount) {
				heroTransformPart [0].position = pelvisPositionRecordedFrames [frameCountShow];
				heroTransformPart [0].rotation = pelvisRotationRecordedFrames [frameCountShow];
				for (int i = 1; i < heroTransformPart.Length; i++) {
					heroTransformPart [i].rotation = rotationRecorded [frameCountShow, i];
				}
				// Plays at most one sound per tick, so cues recorded on the same frame come out on
				// consecutive ticks.
				if (audioEffectShowed < audioEffectRecorded && frameCountShow >= audioEffectFrame[audioEffectShowed]) {	//проигрывание эффектов
					audioEffects.effectOn (audioEffectNumber [audioEffectShowed],audioEffectVolume[audioEffectShowed]);
					audioEffectShowed++;
				}
				frameCountShow++;
			} else {	//конец проигрывания
				isShow = false;
				if (levelManager.currentLevelManager) {
					levelManager.currentLevelManager.stopReplay();
				}
			}
		}
	}
	public void recordAudioEffect (int numberEffect, float volume) {	//запись эффекта
		// Cues beyond the tenth in one recording are dropped. The frame stored is the one about to
		// be written next.
		if (isRecording && audioEffectRecorded < maxAudioEffects) {
			audioEffectNumber[audioEffectRecorded] = numberEffect;
			audioEffectFrame[audioEffectRecorded] = frameCount;
			audioEffectVolume[audioEffectRecorded] = volume;
			audioEffectRecorded ++;
		}
	}
	public void swapTransformPart (Transform[] transformPart) {	//переназначает heroTransformPart во время записи
		if (isRecording) {
			int j = 0;
			for (int i = 0; i < heroTransformPart.Length; i++) {
				if (i == 0) {
					j++;
				}
				heroTransformPart [i] = transformPart [j];
				j++;
			}
		}
	}
	public void stopRecording () {	//остановка записи
		isRecording = false;
	}
}
