/*
 * Pulses a mission stage image and colours it by state: gray for an uncompleted task, yellow for a
 * completed task, green for a completed mission. Awake reads this object's starting x scale and
 * sets the pulse peak at 1.5 times that value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionStageElement : MonoBehaviour
{
	[SerializeField]
	private float animationTime;

	[SerializeField]
	private Image stageImage;

	private float beginScale;

	private float endScale;

	private void Awake()
	{
		beginScale = base.transform.localScale.x;
		endScale = beginScale * 1.5f;
	}

	private void OnDestroy()
	{
		// Completing on destroy snaps a running pulse to its end, so no tween keeps targeting the
		// image.
		stageImage.rectTransform.DOComplete();
	}

	public void Fill(FillType fillType, bool isImmediately)
	{
		if (!isImmediately)
		{
			// Two yoyo loops of half animationTime each grow the image and shrink it back, so one
			// pulse lasts animationTime in total. With beginScale 1 it peaks at 1.5.
			stageImage.rectTransform.DOScale(endScale, animationTime / 2f).SetUpdate(isIndependentUpdate: true).SetEase(Ease.InOutQuad)
				.SetLoops(2, LoopType.Yoyo);
		}
		switch (fillType)
		{
		case FillType.UncompletedTask:
			stageImage.color = Color.gray;
			break;
		case FillType.CompletedTask:
			stageImage.color = Color.yellow;
			break;
		case FillType.CompletedMission:
			stageImage.color = Color.green;
			break;
		}
	}
}
