/*
 * Draws a snake's antenna from pooled sprite renderers: a chain of bending segments behind the
 * head's second good position, a tip sprite, and a glow while dashing. Awake builds the three
 * SpriteRendererContainer pools. Each frame, call StartDraw, then Draw once per snake, then
 * EndDraw, so every GetObject call sits between the pools' StartOfFrame and EndOfFrame.
 */
using UnityEngine;

public class AntennaManager : MonoBehaviour {
	public SpriteRenderer AntennaPiecePrefab;
	public SpriteRenderer AntennaTipPreafab;
	public SpriteRenderer AntennaTipGlowPreafab;
	SpriteRendererContainer AntennaPieceContainer;
	SpriteRendererContainer AntennaTipContainer;
	SpriteRendererContainer AntennaTipGlowContainer;
	public Sprite[] AllAntenna;

	public void Awake() {
		AntennaPieceContainer = new SpriteRendererContainer(AntennaPiecePrefab, 300, 100);
		AntennaTipContainer = new SpriteRendererContainer(AntennaTipPreafab, 30, 10);
		AntennaTipGlowContainer = new SpriteRendererContainer(AntennaTipGlowPreafab, 30, 10);
	}

	public void StartDraw() {
		AntennaPieceContainer.StartOfFrame();
		AntennaTipContainer.StartOfFrame();
		AntennaTipGlowContainer.StartOfFrame();
	}

	public void Draw(SnakeController controller) {
		Vector2 headPos = controller.position;
		if (!controller.InAntennaView) return; //if camera is not zoomed out enough, no point in drawing the extras
		// Zero or negative AntennaID means no antenna; positive values index AllAntenna for the
		// tip sprite.
		if (controller.AntennaID <= 0) return;
		float headSpriteSize = controller.SnakeScale * 0.16f;
		float antennaSpriteWidth = controller.SnakeScale * 0.12f;
		float antennaPieceHeight = controller.SnakeScale * 0.06f;
		Vector2 antennaBasePos = controller.GoodPositions[1];
		float currentAngle = controller.ForwardAngle;
		Vector3 pieceScale = new Vector3(antennaSpriteWidth, headSpriteSize, 1);
		// Tints with the first fade colour when a pattern exists, otherwise with snakeColorFlip.
		Color antennaColor = controller.colourPatternFade.Count > 0 ? controller.colourPatternFade[0] : controller.snakeColorFlip;
		if (ButtonQuality.EnabledHD()) {
			antennaColor.r += 0.15f;
			antennaColor.g += 0.15f;
			antennaColor.b += 0.15f;
		}
		// Dashing snakes draw in the lower 11000 band, others in 31000; adding each index layers
		// later pieces above earlier ones.
		int sortingOrder = controller.IsDash ? 11000 : 31000;
		for (int i = 0; i < controller.antennaPower.Length; i++) {
			SpriteRenderer ant = AntennaPieceContainer.GetObject();
			ant.transform.position = antennaBasePos;
			ant.transform.localEulerAngles = new Vector3(0, 0, currentAngle);
			ant.transform.localScale = pieceScale;
			ant.color = antennaColor;
			ant.sortingOrder = sortingOrder + i;
			// Each piece sits at the current base, then the base steps one piece height back along
			// the current angle and antennaPower[i] adds its bend in degrees. With angle 90 and
			// powers {10,10}, the pieces sit at 90 and 100 and the tip at 110.
			Vector2 dir = new Vector2(Mathf.Cos(currentAngle * Mathf.Deg2Rad), Mathf.Sin(currentAngle * Mathf.Deg2Rad));
			antennaBasePos -= dir * antennaPieceHeight;
			currentAngle += controller.antennaPower[i];
		}
		Vector2 d = new Vector2(Mathf.Cos(currentAngle * Mathf.Deg2Rad), Mathf.Sin(currentAngle * Mathf.Deg2Rad));
		// Extra 1.5 piece heights puts the tip beyond the last segment.
		antennaBasePos -= d * antennaPieceHeight * 1.5f;
		SpriteRenderer antTip = AntennaTipContainer.GetObject();
		antTip.transform.position = antennaBasePos;
		antTip.transform.localEulerAngles = new Vector3(0, 0, currentAngle + 90);
		antTip.transform.localScale = Vector3.one * headSpriteSize * 3.5f;
		antTip.color = antennaColor;
		antTip.sortingOrder = sortingOrder + controller.antennaPower.Length;
		antTip.sprite = AllAntenna[controller.AntennaID];

		if (controller.IsDash) {
			SpriteRenderer tipGlow = AntennaTipGlowContainer.GetObject();
			tipGlow.transform.position = antennaBasePos;
			// The glow stays unrotated, unlike the tip.
			tipGlow.transform.localEulerAngles = new Vector3(0, 0, 0);
			tipGlow.transform.localScale = Vector3.one * headSpriteSize * 3.8f;
			tipGlow.color = controller.DashColor;
			tipGlow.sortingOrder = sortingOrder + controller.antennaPower.Length + 1;
		}
	}

	public void EndDraw() {
		AntennaPieceContainer.EndOfFrame();
		AntennaTipContainer.EndOfFrame();
		AntennaTipGlowContainer.EndOfFrame();
	}
}
