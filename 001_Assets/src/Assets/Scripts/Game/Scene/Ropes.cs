/*
 * Keeps one pool of RopeScript objects that survives scene loads: the first instance becomes the
 * singleton, and later copies destroy their own object. InitRopes must run first, because the list
 * stays null until it creates three ropes. After that, GetNextRope hands out a free rope and grows
 * the pool when every rope is taken, and ResetRopes hides and frees them all. The stored manager
 * reference, pause, resume, visibility and joint removal are passed on to every pooled rope.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Пул верёвок, общий для всех сцен
[Serializable]
public class Ropes : MonoBehaviour {
	[NonSerialized]
	private static Ropes instance;

	private List<RopeScript> ropes;

	private GameManagerScript gameManager;

	public static Ropes GetInstance() {
		return instance;
	}

	public virtual void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Создание пула один раз
	public void InitRopes() {
		if (ropes != null)
			return;
		ropes = new List<RopeScript>();
		for (int i = 0; i < 3; i++)
			AddRope();
	}

	private RopeScript AddRope() {
		// Each new rope is parented under the pool, so DontDestroyOnLoad keeps it as well, and it
		// gets whatever manager is stored at that moment.
		RopeScript rope = new GameObject().AddComponent(typeof(RopeScript)) as RopeScript;
		rope.thisTransform.parent = transform;
		rope.thisTransform.localPosition = Vector3.zero;
		rope.SetRopeTexture(TextureFactory.GetInstance().FindOrCreateTexture("tissue", "Texture/Game/"));
		rope.gameManager = gameManager;
		ropes.Add(rope);
		return rope;
	}

	public void ResetRopes() {
		foreach (RopeScript rope in ropes) {
			rope.ResetRope();
			rope.SetVisible(false);
			rope.spider = null;
			rope.inUse = false;
		}
	}

	// Свободная верёвка (пул растёт, если все заняты)
	public RopeScript GetNextRope() {
		// Find scans in list order, so the earliest free rope is reused first; in this class only
		// ResetRopes clears inUse again.
		RopeScript next = ropes.Find(r => !r.inUse) ?? AddRope();
		next.inUse = true;
		return next;
	}

	public void SetGameManager(GameManagerScript value) {
		gameManager = value;
		foreach (RopeScript rope in ropes)
			rope.gameManager = value;
	}

	public void SetVisibleRopes(bool value) {
		foreach (RopeScript rope in ropes)
			rope.SetVisible(value);
	}

	public void OnGamePause() {
		foreach (RopeScript rope in ropes)
			rope.ApplyObjectEvent(SceneObjectEvent.GamePause);
	}

	public void OnGameResume() {
		foreach (RopeScript rope in ropes)
			rope.ApplyObjectEvent(SceneObjectEvent.GameResume);
	}

	public void RemoveAdvanceHingeJoints() {
		foreach (RopeScript rope in ropes)
			rope.RemoveAdvanceHingeJoint();
	}
}
