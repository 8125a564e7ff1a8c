/*
 * Records a flip attempt as a time-stamped list of frames and plays it back on another
 * flipController. The first setFrame call after startCapture starts a clock and a loop that adds
 * the controller's pose every 0.25 s until the latest frame's state is "fall" or "success". Each
 * frame's seconds since the start go into interval at the same index. replayJump replays the
 * frames in order, keeping their recorded spacing. Start sets the static instance and OnDisable
 * clears it.
 */
using System;
using System.Collections.Generic;
using pkflightdll;
using UnityEngine;

public class frameCaptureManager : MonoBehaviour {
    public static frameCaptureManager frameCaptureManagerLocal;
    public Vector3 startPosition;
    public string direction;
    public bool isHorizontalBar;
    public flipController capturedFlipController;
    public flipOptions savedFlipOptions;
    public Vector3 fallForceVector;
    public float targetOnGandY;
    public List<captureFrame> captureFrames;
    public List<float> interval;
    public Vector3[] transformPartPosition = new Vector3[23];
    public Quaternion[] transformPartRotation = new Quaternion[23];
    public bool isCapture;
    float captureInterval = 0.25f;
    float startTime;
    int currentFrame;

    void Start() {
        frameCaptureManagerLocal = this;
    }

    void OnDisable() {
        frameCaptureManagerLocal = null;
    }

    /// <summary>
    /// Clears the recorded lists and resets isCapture, so the next setFrame restarts timing from
    /// zero.
    /// </summary>
    public void startCapture(Vector3 startPositionLocal, string directionLocal, bool isHorizontalBarLocal, flipController localFlipController, flipOptions localFlipOptions) {
        isCapture = false;
        startPosition = startPositionLocal;
        direction = directionLocal;
        isHorizontalBar = isHorizontalBarLocal;
        savedFlipOptions = localFlipOptions;
        capturedFlipController = localFlipController;
        currentFrame = 0;
        targetOnGandY = 0f;
        fallForceVector = Vector3.zero;
        captureFrames.Clear();
        interval.Clear();
    }

    public void stopCapture() {
        isCapture = false;
    }

    public void setFrame(captureFrame frameInfo) {
        // The first frame after startCapture starts the clock and the pose polling; startCapture
        // clears the flag so each recording starts timing afresh.
        if (!isCapture) {
            isCapture = true;
            startTime = Time.time;
            Invoke("getFrame", captureInterval);
        }
        captureFrames.Add(frameInfo);
        interval.Add(Time.time - startTime);
        currentFrame++;
    }

    void getFrame() {
        if (capturedFlipController != null) {
            // The last entry may come from setFrame or from polling, so an outside "fall" or
            // "success" frame also ends the loop.
            if (captureFrames[captureFrames.Count - 1].state != "fall" && captureFrames[captureFrames.Count - 1].state != "success") {
                captureFrames.Add(capturedFlipController.getCaptureStatus());
                interval.Add(Time.time - startTime);
                currentFrame++;
                Invoke("getFrame", captureInterval);
            }
            else
                isCapture = false;
        }
    }

    public void replayJump(flipController instantiatedHero) {
        if (captureFrames.Count > 0) {
            capturedFlipController = instantiatedHero;
            // The replay hero loses the fallCollision component on transformPart[1] before any
            // frame is applied.
            Destroy(capturedFlipController.transformPart[1].GetComponent<fallCollision>());
            currentFrame = 0;
            // The first frame is delayed 0.5 s beyond its recorded offset, so an offset of 0 fires
            // after 0.5 s.
            Invoke("repeatFrames", interval[currentFrame] + 0.5f);
        }
    }

    void repeatFrames() {
        switch (captureFrames[currentFrame].state) {
            case "touch":
                capturedFlipController.touchTheScreen();
                break;
            case "fall":
                // Fall and success take the shared fields, not the frame's contents.
                capturedFlipController.forceVector = fallForceVector;
                capturedFlipController.ragdollOn();
                break;
            case "success":
                capturedFlipController.targetOnGandY = targetOnGandY;
                capturedFlipController.onHandOn();
                break;
            default:
                capturedFlipController.setFrameFromCapture(captureFrames[currentFrame]);
                break;
        }
        currentFrame++;
        // The wait is the gap between recorded times, so stamps of 0.25 and 0.5 give a 0.25 s
        // delay. Playback stops after the last frame.
        if (currentFrame < captureFrames.Count)
            Invoke("repeatFrames", interval[currentFrame] - interval[currentFrame - 1]);
    }
}
