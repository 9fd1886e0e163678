using UnityEngine;

public class ScoreBonus : Bonus {
	public int[] hitScore;
	
	public float scoreDisplayRadius = 2.5f;

	private int hitCount;

	protected override void Start() {
		base.Start();

		hitCount = 0;
		HealthComponent h = GetComponent(typeof(HealthComponent)) as HealthComponent;
		if (h) {
			h.MaxHealth = hitScore.Length;
			h.Health = h.MaxHealth;
		}
	}

	private void OnTakeDamage(DamageInfo info) {
		int baseScore = hitScore[Mathf.Min(hitCount, hitScore.Length-1)];
		GiveScore(baseScore);
		hitCount++;
	}
	
	private void GiveScore(int score) {
		GiveScore(score, true);
	}
	
	private void GiveScore(int score, bool applyMultiplier) {
		if (applyMultiplier) {
			score *= Multiplier;
		}
	
		// Display a score bubble if we've got a PlayerHud
		PlayerHud ph = Player.Instance.GetComponent(typeof(PlayerHud)) as PlayerHud;
		if (ph) {
			// Split the signs up in a circle around the object.
			float theta = -2f * Mathf.PI * ((float)hitCount / hitScore.Length);
			Vector3 offset = new Vector3(scoreDisplayRadius * Mathf.Cos(theta),
										 0f,
										 scoreDisplayRadius * Mathf.Sin(theta));
			ph.WriteScore(transform.position + offset, score);
		}

		// Don't forget to actually give the Player her points!
		Player.Instance.Score += score;
	}
}
