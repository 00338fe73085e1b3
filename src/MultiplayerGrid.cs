using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

// Implements the movement of a single block and collision detection
public class MultiplayerGrid : MonoBehaviour
{
	public int width;
	public int height;
	
	// Pattern
	public int blocksWidthStart;
	public int blocksWidthEnd;
	
	public int blocksHeightStart;
	public int blocksHeightEnd;
	
	public MultiplayerBlock[] blocks;
	
	public MultiplayerBlock blockPrefab;
	public BrickBreakerBall2D multiplayerBallPrefab;
	
	public Transform ballPosition1;
	public Transform ballPosition2;
	
	public string[] patterns;
	
	public Vector2 distanceBetweenBlocks = new Vector2(2,2);
	
	public delegate void BlockHitCallback(MultiplayerBlock callee, Vector3 impactDirection);
	
	void Start()
	{
		CreatePatterns();
		
		blocks = new MultiplayerBlock[width*height];
		for(int i=0;i<width*height;i++)
		{
			blocks[i] = null;
		}
		
		ResetGrid();
	}
	
	protected void CreatePatterns()
	{
		patterns = new string[6];
		// The patterns below assume a 14 by 8 grid and are indexed cell by cell as width*height
		// characters.
		ESUtilities.Assert(width == 14 && height == 8);
		patterns[0] = @"
		| .... .... .... |
		| .... .... .... |
		| .... #### .... |
		| .... #### .... |		
		| .... #### .... |
		| .... #### .... |
		| .... .... .... |
		| .... .... .... |
		";
		
		patterns[1] = @"
		| ............ | 
		| ...##..##... |
		| ...##..##... |
		| ............ |		
		| ............ |
		| ...##..##... |
		| ...##..##... |
		| ............ |
		";
		
		patterns[2] = @"
		| ............ |
		| .......##... |
		| ......###... |
		| .....###.... |		
		| ....###..... |
		| ...###...... |
		| ...##....... |
		| ............ |
		";
		
		patterns[3] = @"
		| ............ |
		| ...##....... |
		| ...###...... |
		| ....###..... |		
		| .....###.... |
		| ......###... |
		| .......##... |
		| ............ |
		";
		
		patterns[4] = @"
		| ............ |
		| ....####.... |
		| ...##..##... |
		| ............ |		
		| ............ |
		| ...##..##... |
		| ....####.... |
		| ............ |
		";
		
		patterns[5] = @"
		| ..#.#..#.#.. |
		| ...#....#... |
		| ..#.#..#.#.. |
		| ............ |		
		| ............ |
		| ..#.#..#.#.. |
		| ...#....#... |
		| ..#.#..#.#.. |
		";
		for(int i=0;i < patterns.Length;i++)
		{
			// Removing all whitespace leaves only the pattern characters, so the character at
			// index i corresponds to grid cell i.
			patterns[i] = Regex.Replace(patterns[i],@"\s",String.Empty);
		}
		
		BrickBreakerCursorBehaviour [] cursors = ESUtilities.GetObjectsOfType<BrickBreakerCursorBehaviour>();
		foreach(BrickBreakerCursorBehaviour cursor in cursors)
		{
			cursor.SetAllowedToSpawn(false);
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			ResetGrid();
		}
	}
	
	public void ResetGrid(float timeToWait = 0)
	{
		StartCoroutine(ResetGridCo(timeToWait));
	}
	
	public IEnumerator ResetGridCo(float timeToWait)
	{
		BrickBreakerCursorBehaviour [] cursors = ESUtilities.GetObjectsOfType<BrickBreakerCursorBehaviour>();
		foreach(BrickBreakerCursorBehaviour cursor in cursors)
		{
			cursor.SetAllowedToSpawn(false);
		}
		
		// First delete all balls
		BrickBreakerBall2D [] balls = ESUtilities.GetObjectsOfType<BrickBreakerBall2D>(true);
		foreach(BrickBreakerBall2D ball in balls)
		{
			ball.DestroyGameBehaviour();
		}
		
		// The delay lets a scoring row blink before the blocks start fading.
		yield return new WaitForSeconds(timeToWait);
		
		// Then generate a random pattern
		int randomPatternId = UnityEngine.Random.Range(0,patterns.Length);
		
		// Then delete all blocks
		for(int i=0;i<width*height;i++)
		{
			if(blocks[i] != null)
			{
				blocks[i].FadeOutAndDestroy();
				blocks[i] = null;
			}
			
			// One cell per frame, so clearing the grid takes width*height frames.
			yield return null;
		}
		
		// Since a destroy only occours at the end of the frame we must wait until the next frame starts
		yield return new WaitForSeconds(0);
		
		// Then create new blocks
		for(int i=0;i < width*height;i++)
		{
			if(patterns[randomPatternId][i] == '#')
			{
				CreateBlockAt(i);
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		foreach(BrickBreakerCursorBehaviour cursor in cursors)
		{
			cursor.ResetBall();
		}
		
		// Load some base balls
		Instantiate(multiplayerBallPrefab,ballPosition1.position,Quaternion.identity);
		Instantiate(multiplayerBallPrefab,ballPosition2.position,Quaternion.identity);
		
	}
	
	
	public void CreateBlockAt(int x, int y)
	{
		int index = y*width + x;
		CreateBlockAt(index); // Call the overloaded version
	}
	
	public void CreateBlockAt(int index)
	{
		// Index to cell, e.g. index 30 with width 14 is x 2, y 2.
		int x = index % width;
		int y = index / width;
		
		blocks[index] = Instantiate(blockPrefab) as MultiplayerBlock; // Instanciate a block
		blocks[index].RegisterCallback(OnBlockCollisionCallback);
		blocks[index].transform.parent = this.transform;
		blocks[index].SetStartingPosition(new Vector3(x*distanceBetweenBlocks.x,0,y*distanceBetweenBlocks.y));
		blocks[index].x = x;
		blocks[index].y = y;
	}
	
	#region Block movement and collision detection
	// Called when a ball hits a block
	public void OnBlockCollisionCallback(MultiplayerBlock block, Vector3 impactDirection)
	{
		// Find out from which direction the collision came (we only care about x,z axis since the ball can not move in y direction)
		if(Mathf.Abs(impactDirection.x) >= Mathf.Abs(impactDirection.z))
		{
			if(impactDirection.x > 0)
			{
				// Move the block in that direction
				MoveBlock(block,new Vector3(1,0,0),0);
			}
			else
			{
				MoveBlock(block,new Vector3(-1,0,0),0);
			}
		}
		else
		{
			if(impactDirection.z > 0)
			{
				MoveBlock(block,new Vector3(0,0,1),0);
			}
			else
			{
				MoveBlock(block,new Vector3(0,0,-1),0);
			}
		}
	}
	
	// Recursive function that moves the block itself AND all blocks in this direction if in the way
	public bool MoveBlock(MultiplayerBlock block, Vector3 direction, int currentDepth = 0)
	{
		// Here can we test if the ball has reached a specific position (to award a point to the player that threw the ball)
		if(currentDepth > width)
		{
			// This should have never happened in the first place as the ball should have been destroyed earlier
			return false;
		}
		
		// If the ball has reached the vertical wall, reset the board and ball and give a point
		if(Mathf.Abs(direction.x) == 1)
		{
			// A block pushed from column 1 toward the left wall, or from column width-2 toward the
			// right wall, scores for the player on the opposite side and resets the grid after one
			// second.
			if(block.x == 1 && direction.x == -1)
			{
				ESUtilities.GetObjectOfType<ScoreManager>().AddScore(1,1);
				BlinkRow(block.y,true);
				ResetGrid(1f);
			}
			if(block.x == width-2 && direction.x == 1)
			{
				ESUtilities.GetObjectOfType<ScoreManager>().AddScore(1,0);
				BlinkRow(block.y,false);
				ResetGrid(1f);
			}
		}
		
		System.Threading.Thread.Sleep(0);
		
		if(direction.x == 1)
		{
			// Check for borders
			if(!MathHelper.Between(block.x+1,0,width))
			{
				return false;
			}
			
			// Move the block in that direction
			if(GetBlockAt(block.x+1,block.y) != null)
			{
				// Blocks ahead are moved first, so if any of them hits the border the whole chain
				// stays put.
				bool success = MoveBlock(GetBlockAt(block.x+1,block.y), direction, currentDepth+1);
				if(!success)
				{
					return false;
				}
			}
			
			// Proceed with activating this move (as the result te value has propagated the stack we should try to move all other blocks in this direction first)
			int newX = MathHelper.GoogleModulo(block.x+1,width);
			int index = MathHelper.GoogleModulo(block.y,height)*width + newX;
			blocks[index] = block;
			// The old cell is cleared after the new one is written; a stationary block would erase
			// itself, but the border check rules that out.
			blocks[block.y*width+block.x] = null;
			block.x = newX;
		}
		
		if(direction.x == -1)
		{
			// Check for borders
			if(!MathHelper.Between(block.x-1,0,width))
			{
				return false;
			}
			
			// Move the block in that direction
			if(GetBlockAt(block.x-1,block.y) != null)
			{
				bool success = MoveBlock(GetBlockAt(block.x-1,block.y), direction, currentDepth+1);
				if(!success)
				{
					return false;
				}
			}
			
			// Proceed with activating this move (as the result te value has propagated the stack we should try to move all other blocks in this direction first)
			int newX = MathHelper.GoogleModulo(block.x-1,width);
			int index = MathHelper.GoogleModulo(block.y,height)*width + newX;
			blocks[index] = block;
			blocks[block.y*width+block.x] = null; // before overwriting the block we should set this field to null
			block.x = newX;
		}
		
		if(direction.z == 1)
		{
			// Check for borders
			if(!MathHelper.Between(block.y+1,0,height))
			{
				return false;
			}
			
			// Move the block in that direction
			if(GetBlockAt(block.x,block.y+1) != null)
			{
				bool success = MoveBlock(GetBlockAt(block.x,block.y+1), direction, currentDepth+1);
				if(!success)
				{
					return false;
				}
			}
			
			// Proceed with activating this move (as the result te value has propagated the stack we should try to move all other blocks in this direction first)
			int newY = MathHelper.GoogleModulo(block.y+1,height);
			int index = newY * width + MathHelper.GoogleModulo(block.x,width);
			blocks[index] = block;
			blocks[block.y * width+block.x] = null;
			block.y = newY;
		}
		
		if(direction.z == -1)
		{
			// Check for borders
			if(!MathHelper.Between(block.y-1,0,height))
			{
				return false;
			}
			
			// Move the block in that direction
			if(GetBlockAt(block.x,block.y-1) != null)
			{
				bool success = MoveBlock(GetBlockAt(block.x,block.y-1), direction, currentDepth+1);
				if(!success)
				{
					return false;
				}
			}
			
			// Proceed with activating this move (as the result te value has propagated the stack we should try to move all other blocks in this direction first)
			int newY = MathHelper.GoogleModulo(block.y-1,height);
			int index = newY * width + MathHelper.GoogleModulo(block.x,width);
			blocks[index] = block;
			blocks[block.y * width+block.x] = null;
			block.y = newY;
		}
		
		// Only the grid cell changes immediately; the block slides to its new position over
		// timeToMove.
		block.MoveToPosition(new Vector3(block.x*distanceBetweenBlocks.x,0,+block.y*distanceBetweenBlocks.y));
		return true;
	}
	
	public MultiplayerBlock GetBlockAt(int x, int y)
	{
		// Coordinates wrap around, so an x of -1 reads the last column.
		int index = MathHelper.GoogleModulo(y,height)*width + MathHelper.GoogleModulo(x,width);
		return blocks[index];
	}
	
	public void BlinkRow(int y, bool startLeft)
	{
		// Sets up code for a rocket blink to the end of the row
		if(startLeft)
		{
			// The blink runs along the row from the scoring side and stops at the first empty
			// cell.
			for(int x=1;x<width;x++)
			{
				MultiplayerBlock block = GetBlockAt(x,y);
				if(block != null)
				{
					block.Blink();
				}
				else
				{
					return;
				}
			}
		}
		else
		{
			for(int x=width-2;x>=0;x--)
			{
				MultiplayerBlock block = GetBlockAt(x,y);
				if(block != null)
				{
					block.Blink();
				}
				else
				{
					return;
				}
			}
		}
	}
	
	#endregion
}
