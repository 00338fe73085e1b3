/*
 * Runs the burger game's shared counters and health bar. Start seeds the static prepared counts
 * from the starting values and caches the text meshes, health bar material and GameController.
 * Update writes the counts to text every frame, but health drain, game over, the health bar and
 * progress advance only while the game has started. The static counts can be changed from any
 * other code between frames.
 */
using UnityEngine;

public class BurgerCookingGame : MonoBehaviour
{
    /// <summary>
    /// Static, so every script shares these counts; Start resets them to the starting values.
    /// </summary>
    public static int burgersPrepared = 0;
    public static int bunsPrepared;
    public static int tomatosPrepared;
    public static int onionsPrepared;

    public Transform burgersCount;
    public Transform bunsCount;
    public Transform tomatosCount;
    public Transform onionsCount;

    protected TextMesh burgersTextMesh;
    protected TextMesh bunsTextMesh;
    protected TextMesh tomatosTextMesh;
    protected TextMesh onionsTextMesh;

    public float gameProgress = 0.0f;
    public float timeToMaxProgress = 300; // How much time does it take for the game to finish? 300s = 5 minutes

    protected float health;
    public float startingHealth = 50.0f;
    public float healthPerSecond = -0.5f;
    public float greenHealth = 50f;
    public float yellowHealth = 25f;

    public Transform progressBar;
    public float redHealth;
    public Color green;
    public Color yellow;
    public Color red;
    protected Color healthBarColor;
    protected Material healthBarMat;

    public int startingBurgers = 2;
    public int startingBuns = 4;
    public int startingTomatos = 2;
    public int startingOnions = 2;

    protected GameController gameController;

    // Use this for initialization
    void Start()
    {
        burgersTextMesh = burgersCount.GetComponent<TextMesh>();
        bunsTextMesh = bunsCount.GetComponent<TextMesh>();
        tomatosTextMesh = tomatosCount.GetComponent<TextMesh>();
        onionsTextMesh = onionsCount.GetComponent<TextMesh>();

        burgersPrepared = startingBurgers;
        bunsPrepared = startingBuns;
        tomatosPrepared = startingTomatos;
        onionsPrepared = startingOnions;

        health = startingHealth;

        MeshRenderer mr = progressBar.GetComponentInChildren<MeshRenderer>();
        healthBarMat = mr.material;
        gameController = ESUtilities.GetObjectOfType<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        burgersTextMesh.text = string.Empty + burgersPrepared + "x";
        bunsTextMesh.text = string.Empty + bunsPrepared + "x";
        tomatosTextMesh.text = string.Empty + tomatosPrepared + "x";
        onionsTextMesh.text = string.Empty + onionsPrepared + "x";

        if (gameController.gameStarted)
        {
            // With healthPerSecond -0.5 and startingHealth 50, health reaches 0 after 100 seconds
            // unless IncreaseHealth adds to it.
            health += healthPerSecond * Time.deltaTime;
            if (health <= 0 && !gameController.IsGameOver(false))
            {
                gameController.SetGameOver(true);
            }
            // The game-over check runs on the unclamped value; the clamp to 0 to 100 comes after
            // it and keeps the bar scale between 0 and 1, e.g. health 25 gives an x-scale of 0.25.
            health = Mathf.Clamp(health, 0, 100);
            progressBar.localScale = new Vector3(health / 100, 1, 1);
            UpdateColor();

            // Adds 1/300 per second with the default timeToMaxProgress, reaching 1 after 300
            // seconds; the value is not clamped.
            gameProgress += Time.deltaTime / timeToMaxProgress;
        }
    }

    public void IncreaseHealth(float healthModifier)
    {
        // Not clamped here, so health may exceed 100 until the next Update clamps it, and only
        // while the game has started.
        health += healthModifier;
    }

    public void UpdateColor()
    {
        // At or below redHealth no branch matches and the bar keeps its previous colour.
        if (health > greenHealth)
        {
            healthBarColor = green;
        }
        else if (health > yellowHealth)
        {
            healthBarColor = yellow;
        }
        else if (health > redHealth)
        {
            healthBarColor = red;
        }
        healthBarMat.color = healthBarColor;
    }
}
