using UnityEngine;

public class ItemWheelSystem : MonoBehaviour {

	public GameObject itemwheel;
	
	public float[] rotatePositions;
	
	public int level = 5;
	public int spinTime = 5; //default should be five seconds
	public int spinTimeOffset = 1; //how many seconds each spot adds to the wheel spinning
	public string[] matches;
	
	//wheel stuff
	bool areWeSpinning;
	float[] outcome;
	
	public int playerMoney = 25;
	int wonCoins;
	
	// Use this for initialization
	void Start () {
		// Holds the one outcome, always at index 0.
		outcome = new float[1];
	}
	
	/// <summary>
	/// rotatePositions must not be empty. Int Random.Range excludes its max: with 10 positions and
	/// rand 6, levels 5–7 pick indices 3–8, level 8 and up picks 5 or 6, below 5 picks any.
	/// </summary>
	void calculateOutcome()
	{
		int i = 0;
		int rand = 0;
		rand = Random.Range(0, rotatePositions.Length); //randomize what starting point is our "random" spot
		
		int lowerLimit = 0, upperLimit = 0;  
		
		if(level < 5)
		{
			lowerLimit = 0;
			upperLimit = rotatePositions.Length;
		}
		else if(level >= 5 && level < 8)
		{
			
			if(rand - 3 < 0) { lowerLimit = 0; }
			else { lowerLimit = rand - 3; }
			
			if(rand + 3 >= rotatePositions.Length) { upperLimit = rotatePositions.Length; }
			else { upperLimit = rand + 3; }
		}
		else
		{
			if(rand - 1 < 0) { lowerLimit = 0; }
			else { lowerLimit = rand - 1; }
			
			if(rand + 1 >= rotatePositions.Length) { upperLimit = rotatePositions.Length; }
			else { upperLimit = rand + 1; }
		}
		
		
		
		int numbertopick;
		
		
		numbertopick = Random.Range(lowerLimit, upperLimit);
		outcome[i] = rotatePositions[numbertopick];
		rand = numbertopick;
		
		
		i++;
		
		startSpining(); // once we done getting our outcome start spinning
	}
	
	
	
	public void SpinWheel()
	{
		calculateOutcome();
	}
	
	
	public void startSpining()
	{
		areWeSpinning = true;
		
		int j = 0, i = 0;
		
		int spinTimeFinal = 0;
		float wheelPositionFinal = 0;
		
		// j is 0 here, so the spin time equals spinTime.
		spinTimeFinal = spinTime + spinTimeOffset * j; //we want the wheel to spin longer and longer each loop, until it reaches the designated spin of our favorite
		
		wheelPositionFinal = outcome[i];
		j++; i++;
		
		
		
		itemwheel.GetComponent<WheelScript>().spinTime = spinTimeFinal;
		itemwheel.GetComponent<WheelScript>().startSpinning = true;
		itemwheel.GetComponent<WheelScript>().endPosition = wheelPositionFinal;
		
	}
	
}
