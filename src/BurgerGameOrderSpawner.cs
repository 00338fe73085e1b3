/*
 * Keeps a row of pooled orders and switches them on as the game advances. Start spawns every slot
 * once from the cache and deactivates those beyond the current count. Update, only while the game
 * is started and unpaused, recounts the unlocked slots from game progress. It then brings back
 * each unlocked slot that has stayed inactive long enough, activating it before initializing it.
 */
using UnityEngine;

/// <summary>
/// Class responsible for spawning Burger cooking orders at specific times.
/// </summary>
public class BurgerGameOrderSpawner : MonoBehaviour {

	public Vector3 distanceBetweenOrders=new Vector3(1,0,0);
	public int maxNumberOfOrdersToSpawn=5;
	public float timeBetweenOrdersSpawn=6.0f;
	public WaveSpawnerCache cache;
	public BurgerCookingOrderBehaviour prefab;
	
	protected int currentNumberOfOrdersToSpawn;
	public float[] AdditionOrdersUnlockedAtGameProgress;
	
	protected BurgerCookingOrderBehaviour[] instances;
	protected BurgerCookingGame game;
	protected GameController gameController;
	protected float timeActive;
	
	// Use this for initialization
	void Start () {
	
		instances=new BurgerCookingOrderBehaviour[maxNumberOfOrdersToSpawn];
		game=ESUtilities.GetObjectOfType<BurgerCookingGame>();
		gameController=ESUtilities.GetObjectOfType<GameController>();
		
		// Spawn the max number of orders
		for(int i=0;i< maxNumberOfOrdersToSpawn;i++){
			instances[i]=cache.Spawn(prefab,Vector3.zero) as BurgerCookingOrderBehaviour;
			instances[i].transform.parent=transform;
			// Slots are laid out in a line; with the default offset (1,0,0), slot 2 sits at local
			// (2,0,0).
			instances[i].transform.localPosition=distanceBetweenOrders*i;
			instances[i].transform.rotation=transform.rotation;
		}
		
		//Deactivate al spawned orders
		for(int i=0;i< maxNumberOfOrdersToSpawn;i++){
			
			// The count is still zero here, so every spawned slot starts deactivated.
			if(i >= currentNumberOfOrdersToSpawn){
				instances[i].Deactivate();
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!gameController.IsPaused() && gameController.gameStarted){
			timeActive+=Time.deltaTime;
			
			UpdateNumberOfOrders();
			
			for(int i=0;i< currentNumberOfOrdersToSpawn;i++){
				
				if(instances[i].IsActive()==false && instances[i].timeDisabled+timeBetweenOrdersSpawn <timeActive){
					instances[i].Activate();
					instances[i].Initialize();
				}
			}
		}
		 
	}
	
	
	void UpdateNumberOfOrders(){
		currentNumberOfOrdersToSpawn=0;
		
		// Thresholds are counted, not ordered: with {0, 0.3, 0.6} and progress 0.4 the count is 2.
		foreach(float unlockedAt in AdditionOrdersUnlockedAtGameProgress){
			if(unlockedAt<=game.gameProgress){
				currentNumberOfOrdersToSpawn++;
			}
		}
	}
}
