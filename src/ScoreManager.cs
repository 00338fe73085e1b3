using System;
using UnityEngine;

/// <summary>
/// Keeps a score per player and shows the first player's score in the TextMesh of scoreText3D.
/// Added scores are multiplied by the current multiplier.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public int numberOfPlayers = 1;
	public Transform scoreText3D;
	/// <summary>
	/// When set, UpdateScore leaves the text as it is.
	/// </summary>
	public bool overrideText = false;

	protected float[] currentScores;
	protected TextMesh scoreTextMesh;
	protected float multiplier = 1;

	protected virtual void Start ()
	{
		currentScores = new float[numberOfPlayers];
		if(scoreText3D) scoreTextMesh = scoreText3D.GetComponent<TextMesh>();
	}

	protected virtual void Update ()
	{
		UpdateScore();
	}

	protected virtual void UpdateScore()
	{
		if(scoreTextMesh && !overrideText)
		{
			scoreTextMesh.text = String.Format("{0:0}", currentScores[0]);
		}
	}

	public virtual void SetTextEnabled(bool enabled)
	{
		if(scoreTextMesh) scoreTextMesh.renderer.enabled = enabled;
	}

	/// <summary>
	/// Adds score times the multiplier, e.g. 10 with a multiplier of 1.5 adds 15.
	/// </summary>
	public void AddScore(int score, int player = 0)
	{
		currentScores[player] += score * multiplier;
	}

	public void SubstractScore(int score, int player = 0)
	{
		AddScore(-score, player);
	}

	public void SetScore(float score, int player = 0)
	{
		currentScores[player] = score;
	}

	public virtual float GetScore(int player = 0)
	{
		return currentScores[player];
	}

	public void SetMultiplier(float multiplier)
	{
		this.multiplier = multiplier;
	}

	public void IncreaseMultiplier(float amount)
	{
		multiplier += amount;
	}

	public float GetMultiplier()
	{
		return multiplier;
	}

	/// <summary>
	/// The highest score wins; a tie for highest returns -1, and an empty array also gives -1.
	/// </summary>
	public virtual int GetWinningPlayerID()
	{
		int winningPlayer = -1;
		float highestScore = float.NegativeInfinity;
		for(int i = 0; i < currentScores.Length; i++)
		{
			if(highestScore < currentScores[i])
			{
				highestScore = currentScores[i];
				winningPlayer = i;
			}
		}

		for(int i = 0; i < currentScores.Length; i++)
		{
			if(winningPlayer != i && currentScores[i] == highestScore)
			{
				return -1;
			}
		}

		return winningPlayer;
	}
}
