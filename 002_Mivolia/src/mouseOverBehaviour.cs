using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the board game as a state machine. Each frame Update runs only the branch for morrisStatus,
/// and only while no piece is sliding (OKTOMOVE). Play continues while both sides have more than
/// two pieces.
/// </summary>
public class mouseOverBehaviour : MonoBehaviour 
{
	private Camera cam;
	public GameObject placeToDie; 
	//Containing the list of pieces
	public GameObject[] playerChips;
	public GameObject[] enemyChips;
	public GameObject[] boardChips;
	public GameObject[] checkEastWestGameObjects;
	public GameObject[] checkNorthSouthGameObjects;

	//To keep track of how many pieces are left
	private int nextPlayerChip;
	/// <summary>
	/// nextPlayerChip and nextEnemyChip index the next unplaced chip in playerChips and enemyChips.
	/// Each goes up once per placement, nine times in all, so both arrays need at least nine chips.
	/// </summary>
	private int nextEnemyChip;
	
	private int playerPieces = 9;
	private int enemyPieces = 9;

	//The speed with which an object moves
	public float moveSpeed = 8.0f;

	//For pieces that are not yet on the game board
	private int playerPhaseOne =9;
	/// <summary>
	/// Phase-one counters start at 9 and count placements down. Once a side reaches zero, its turns
	/// switch from placing to moving.
	/// </summary>
	private int enemyPhaseOne =9;

	
	//to determine if it is ok to move the next piece
	private bool OKTOMOVE = true;

	//A timer for interpolation
	private float _t;

	/// <summary>
	/// boardScript is shared across states. It holds the spot picked in playerPlacing, which
	/// answeredRight and answeredWrong then act on, and the origin spot in playerMovingPart2. Enemy
	/// turns overwrite it.
	/// </summary>
	boardPosition boardScript;
	/// <summary>
	/// checkEastWest and checkNorthSouth use boardScript2, boardScript3 and boardScript4 as
	/// scratch, so calling them overwrites all three.
	/// </summary>
	boardPosition boardScript2;
	boardPosition boardScript3;
	boardPosition boardScript4;
	playerPosition playerPositionScript;

	//Start the game for player
	private gameStatus morrisStatus = gameStatus.playerPlacing;

	//To eliminate unnecessary piece removal
	bool playerHasPlaced;

	/// <summary>
	/// Holds the chosen spot across frames while the question is being answered.
	/// </summary>
	GameObject potentialBoardPiece;

	//Keeps track of the winning combination
	public bool[] winningArrays = new bool[16];

	//For the GUI representation of the game; used for notifications
	public GameObject nGUILabel;
	private UILabel GUILabel;
	
	public StepManager triggeredStepManager;

	private bool wrongAnswer = false;
	/// <summary>
	/// Index of the enemy chip moved last; enemy moves start searching from the chip after it.
	/// </summary>
	private int lastEnemyMoved = 0;
	
	//For the states of the game; used to determine what is to happen
	//when you bring your mouse over the game board.

	//The action to be taken when you mouse over the game board
	private enum gameStatus
	{
		playerAnswering,   //The player is answering a question
		playerPlacing,     //The player is currently placing pieces on the board
		playerRightAnswer, //The player answered a question right and will now place a piece down
		playerMoving,      //The player is now moving a piece during the moving phase; this selects the piece
		playerMovingPart2, //This moves the piece to the new location
		playerRemoving,    //The player removes the opponents pieces
		enemyPlacing,      //The enemy is placing pieces onto the game board
		enemyMoving,       //The enemy is now moving a piece; this selects the piece
		enemyMovingPart2,  //The enemy moves its piece
		enemyRemoving      //The enemy removes the player's pieces
	}

	void Start () 
	{
		cam = GetComponent<Camera>();
		GUILabel = nGUILabel.GetComponent<UILabel>();
		GUILabel.text = "Select an empty board position to move one of your pieces.";
	}

	void Update () 
	{
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);

		// When either side drops to two pieces, play falls through to the game-over branch.
		if (playerPieces > 2 && enemyPieces > 2)
		{
			//When the player is placing a piece down
			if (morrisStatus == gameStatus.playerPlacing && OKTOMOVE == true)
			{
				GUILabel.text = "Select an empty board position to place one of your pieces.";

				RaycastHit hit;

				if (Physics.Raycast(ray, out hit, 100) && hit.transform.tag == "Board Piece")
				{	
					boardScript = hit.transform.GetComponent<boardPosition>();
					
					// Vacancy codes are "V" for empty, "P" for a player piece and "E" for an enemy
					// piece.
					if (Input.GetButtonDown("Fire1") && boardScript.Vacancy == "V")
					{
						potentialBoardPiece = hit.transform.gameObject;

						// A spot whose question was already answered right (isUsed) skips the
						// question.
						if (boardScript.isUsed == true)
						{
							morrisStatus = gameStatus.playerRightAnswer;
						}
						else 
						{
							boardScript.nGUIQuestion.SetActive(true);
							// No Update branch handles playerAnswering, so the game waits here
							// until answeredRight or answeredWrong changes the state.
							morrisStatus = gameStatus.playerAnswering;
						}
					}  		    
				}
			}
			//Player is right; piece goes onto the board
			else if (morrisStatus == gameStatus.playerRightAnswer && OKTOMOVE == true)
			{
				GUILabel.text = "Correct! Moving your piece into position.";

				// The coroutine clears OKTOMOVE before its first yield, so every branch waits
				// until the slide ends. The rest of this block still runs this frame.
				StartCoroutine(moveTowardsPosition(potentialBoardPiece.transform, playerChips[nextPlayerChip]));
				playerPositionScript = playerChips[nextPlayerChip].GetComponent<playerPosition>();
				playerPositionScript.boardSpot = potentialBoardPiece;
				nextPlayerChip += 1;
				playerPhaseOne -= 1;
				boardScript.Vacancy = "P";
				playerPositionScript.isPlaced = true;

				//To see if you got three in a row array 1
				if (checkEastWest("P")==true)
				{
					morrisStatus = gameStatus.playerRemoving;
					// array1 is a 1-based line number, so array1 = 3 flags winningArrays[2]. A
					// flagged line cannot score again until one of its spots is emptied.
					winningArrays[boardScript.array1-1] = true;
				}

				//To see if you got three in a row array 2
				if (checkNorthSouth("P")==true)
				{
					morrisStatus = gameStatus.playerRemoving;
					winningArrays[boardScript.array2-1] = true;
				}

				// Both line checks run, so completing two lines sets both flags but gives only one
				// removal.
				if (morrisStatus != gameStatus.playerRemoving)
				{
					if (enemyPhaseOne > 0)
					{
						morrisStatus = gameStatus.enemyPlacing;
					} 
					else
					{
						morrisStatus = gameStatus.enemyMoving;
					}
				}
			}

			//When it is the enemy's turn to place a piece down
			else if (morrisStatus == gameStatus.enemyPlacing && OKTOMOVE == true)
			{
				if (wrongAnswer == true){
					GUILabel.text = "Incorrect. Player loses turn. Opponent is placing a piece.";
				} else {
					GUILabel.text = "Opponent is placing a piece.";
				}

				GameObject randomBoardChip;
				
				do{
					// Random.Range with ints excludes the maximum, so indexes run 0–23 and
					// boardChips must hold 24 spots. At most 18 pieces are ever placed, so the
					// retry loop always finds an empty spot.
					randomBoardChip = boardChips[Random.Range(0,24)];
					boardScript = randomBoardChip.transform.GetComponent<boardPosition>();
					
				} while (boardScript.Vacancy != "V");
				

				StartCoroutine(moveTowardsPosition(randomBoardChip.transform, enemyChips[nextEnemyChip]));
				playerPositionScript = enemyChips[nextEnemyChip].GetComponent<playerPosition>();
				playerPositionScript.boardSpot = randomBoardChip.transform.gameObject;
				nextEnemyChip += 1;
				enemyPhaseOne -= 1;
				boardScript.Vacancy = "E";
				playerPositionScript.isPlaced = true;
				
				//To see if you got three in a row array 1
				if (checkEastWest("E")==true)
				{
					// A placement closing both lines flags both, as for the player, with one
					// removal.
					morrisStatus = gameStatus.enemyRemoving;
					winningArrays[boardScript.array1-1] = true;
					if (checkNorthSouth("E")==true)
						winningArrays[boardScript.array2-1] = true;
					Debug.Log("Enemy East/West 3 in row");
					
					int debugLogger1 = boardScript.array1-1;
					Debug.Log(debugLogger1.ToString());
					
				} /** To see if you got three in a row array 2 **/ else if (checkNorthSouth("E") == true)
				{
					morrisStatus = gameStatus.enemyRemoving;
					winningArrays[boardScript.array2-1] = true;
					Debug.Log("Enemy North/South 3 in row");
					
					int debugLogger1 = boardScript.array2-1;
					Debug.Log(debugLogger1.ToString());
				} 
							
				/** To check what phase the enemy is in **/ else if (playerPhaseOne > 0)
				{
					morrisStatus = gameStatus.playerPlacing;
				} 
				else
				{
					morrisStatus = gameStatus.playerMoving;
				}
				
				
				
			}

			//Player gets three in a row and can now remove another piece
			else if (morrisStatus == gameStatus.playerRemoving && OKTOMOVE == true)
			{
				GUILabel.text = "Select an opponent's piece to remove it from the board.";

				RaycastHit hit;

				if (Physics.Raycast(ray, out hit, 100) && hit.transform.tag == "Enemy Piece")
				{
					playerPositionScript = hit.transform.GetComponent<playerPosition>();

					if (Input.GetButtonDown("Fire1"))
					{
						boardScript = playerPositionScript.boardSpot.transform.GetComponent<boardPosition>();
						
						// Unplaced and removed chips have isPlaced false and are ignored.
						if (playerPositionScript.isPlaced == true)
						{
							boardScript.Vacancy = "V";
							playerPositionScript.isPlaced = false;
							playerPositionScript.boardSpot = placeToDie;

							// Both lines through the emptied spot are unflagged so they can score
							// again once refilled.
							winningArrays[boardScript.array1-1] = false;
							winningArrays[boardScript.array2-1] = false;
							
							StartCoroutine(moveTowardsPosition(placeToDie.transform, hit.transform.gameObject));
							
							if (enemyPhaseOne > 0)
							{
								enemyPieces -=1;
								morrisStatus = gameStatus.enemyPlacing;
							}
							else
							{
								enemyPieces -=1;
								morrisStatus = gameStatus.enemyMoving;
							}
						}
					}
				}
			}

			//Player moves a piece after it is placed
			else if (morrisStatus == gameStatus.playerMoving && OKTOMOVE == true)
			{
				GUILabel.text = "Choose one of your pieces to move.";

				RaycastHit hit;

				if (Physics.Raycast(ray, out hit, 100) && hit.transform.tag == "Player Piece")
				{
					if (Input.GetButtonDown("Fire1"))
					{
						playerPositionScript = hit.transform.GetComponent<playerPosition>();

						// Only pieces on the board can be picked; their spot becomes the origin
						// for playerMovingPart2.
						if (playerPositionScript.isPlaced == true)
						{
							morrisStatus = gameStatus.playerMovingPart2;
							boardScript = playerPositionScript.boardSpot.transform.GetComponent<boardPosition>();
						}
					}
				}
			}

			//This allows the player to move his/her selected piece
			else if (morrisStatus == gameStatus.playerMovingPart2 && OKTOMOVE == true)
			{
				GUILabel.text = "Select an adjacent space to move your piece, or click on the piece to cancel your selection.";

				RaycastHit hit;

				//condition to select either another playerpiece to cancel selection, or an empty board spot
				if (Physics.Raycast(ray, out hit, 100))
				{
					// Clicking any player piece cancels the selection.
					if (hit.transform.tag == "Player Piece")
					{
						if (Input.GetButtonDown("Fire1"))
						{
							Debug.Log("Canceled selection");

							morrisStatus = gameStatus.playerMoving;
						}
					}
					else if (hit.transform.tag == "Board Piece" && Input.GetButtonDown("Fire1"))
					{
						//temporarily grabbing adjacent squares into boardscript data
						GameObject north = boardScript.north;
						GameObject east = boardScript.east;
						GameObject south = boardScript.south;
						GameObject west = boardScript.west;
						
						//boardScript2 is the selected board piece
						boardScript2 = hit.transform.GetComponent<boardPosition>();
						
						if (hit.transform.gameObject != null && boardScript2.Vacancy == "V")
						{
							//condition to see if east/west...
							if (hit.transform.gameObject.Equals(east) || hit.transform.gameObject.Equals(west))
							{
								// The piece leaves its origin, so both lines through the origin
								// are unflagged.
								winningArrays[boardScript.array1-1] = false;
								winningArrays[boardScript.array2-1] = false;
								
								//moves the piece smoothly towards position
								StartCoroutine(moveTowardsPosition(boardScript2.transform, playerPositionScript.transform.gameObject));
								
								playerPositionScript.boardSpot = boardScript2.transform.gameObject;
								
								//changing vacancy
								boardScript.Vacancy = "V";
								boardScript2.Vacancy = "P";
								
								//To see if you got three in a row array 2
								if (checkNorthSouth("P")==true)
								{
									Debug.Log("Player North/South 3 in row ");
									
									int debugLogger = boardScript2.array2-1;
									Debug.Log(debugLogger.ToString());
									
									winningArrays[hit.transform.GetComponent<boardPosition>().array2-1] = true;
									
									morrisStatus = gameStatus.playerRemoving;
								} 
								
								else if (enemyPhaseOne > 0)
								{
									morrisStatus = gameStatus.enemyPlacing;
								}
								else
								{
									morrisStatus = gameStatus.enemyMoving;
								}
							}
						}
						// After a move in the block above, the target reads "P", so this block is
						// skipped.
						if (hit.transform.gameObject != null && boardScript2.Vacancy == "V")
						{
							//condition to see if north/south...
							if (hit.transform.gameObject.Equals(north) || hit.transform.gameObject.Equals(south))
							{
								
								winningArrays[boardScript.array1-1] = false;
								winningArrays[boardScript.array2-1] = false;
								
								//moves the piece smoothly towards position
								StartCoroutine(moveTowardsPosition(boardScript2.transform, playerPositionScript.transform.gameObject));
								
								playerPositionScript.boardSpot = boardScript2.transform.gameObject;
								
								//changing vacancy
								boardScript.Vacancy = "V";
								boardScript2.Vacancy = "P";
								
								//To see if East/West got three in a row
								if (checkEastWest("P")==true)				
								{
									Debug.Log("Player East/West 3 in row");
									
									int debugLogger = boardScript2.array1-1;
									Debug.Log(debugLogger.ToString());
									
									winningArrays[hit.transform.GetComponent<boardPosition>().array1-1] = true;
									
									morrisStatus = gameStatus.playerRemoving;
								}

								else if (enemyPhaseOne > 0)
								{
									morrisStatus = gameStatus.enemyPlacing;
								}
								else
								{
									morrisStatus = gameStatus.enemyMoving;
								}
								
							}
						}
					}
				}
			}
				

			//allows the enemy to move a piece during the enemy moving phase
			else if (morrisStatus == gameStatus.enemyMoving && OKTOMOVE == true)
			{
				if (wrongAnswer == true)
				{
					GUILabel.text = "Incorrect. Player loses turn. Opponent is moving a piece.";
				} else 
				{
					GUILabel.text = "Opponent is moving a piece.";
				}
				
				bool Done = false;
				
				//going through each enemy chip (which is 9 pieces), each once
				for (int i = (++lastEnemyMoved % 9), n = 0; n < 9; i = (i+1) % 9, n++) 
				{
					if (Done == true)
					{
						break;
					}
					
					//grab the script of the chip
					playerPosition randomEnemyChipScript = enemyChips[i].transform.GetComponent<playerPosition>();
					
					//grab the board script of the boardspot that the chip is on
					boardScript4 = randomEnemyChipScript.boardSpot.transform.GetComponent<boardPosition>();
					
					//if the chip is placed on the board, we can move it
					if (randomEnemyChipScript.isPlaced == true)
					{
						//for loop used to cycle through all adjacent squares
						for (int j = 0; j < boardScript4.adjacent.Length; j++)
						{
							// The first empty neighbour in adjacent order is taken.
							boardScript = boardScript4.adjacent[j].transform.GetComponent<boardPosition>();
							
						//if there is an empty space, we can move to that space
							if (boardScript.Vacancy == "V")
							{
								//moves chip towards position
								StartCoroutine(moveTowardsPosition(boardScript.transform, enemyChips[i]));
								
								//marking space as occupied
								boardScript.Vacancy = "E";
								boardScript4.Vacancy = "V";
								
								//updating the position of the enemy piece to it's new spot
								randomEnemyChipScript.boardSpot = boardScript.transform.gameObject;
								
								//clearing the winning positions of the old spot
								winningArrays[boardScript4.array1-1] = false;
								winningArrays[boardScript4.array2-1] = false;
								
								if (checkEastWest("E")==true)
								{
									winningArrays[boardScript.array1-1] = true;
									
									morrisStatus = gameStatus.enemyRemoving;		
									
									Done = true;
									lastEnemyMoved = i;
									break;
								}
								/** To see if North or South has a three in a row **/ else if (checkNorthSouth("E")==true)
								{
									winningArrays[boardScript.array2-1] = true;
									
									morrisStatus = gameStatus.enemyRemoving;		
									
									Done = true;
									lastEnemyMoved = i;
									break;
								}
									
						/** To check see if there are player pieces left to put down **/else if (playerPhaseOne > 0)					
								{
									morrisStatus = gameStatus.playerPlacing;
								}
								else
								{
									morrisStatus = gameStatus.playerMoving;
								}
								
								// break leaves only the neighbour loop; Done stops the chip loop.
								Done = true;
								lastEnemyMoved = i;
								break;
							}
						}
					}
				}
			}

			//Enemy removing phase
			else if (morrisStatus == gameStatus.enemyRemoving && OKTOMOVE == true)
			{
				GUILabel.text = "Opponent is removing a player's piece.";

				//To see if the player has at least 1 piece on the board
				for (int i = 0; i < 9; i++)
				{
					playerPosition tempPosition;
					tempPosition = playerChips[i].GetComponent<playerPosition>();

					if (tempPosition.isPlaced == true)
					{
						// This is reset after the removal, so every removal recounts the player's
						// placed chips.
						playerHasPlaced = true;
					}
				}

				//If the player does have at least one piece on the board, remove one.
				if (playerHasPlaced == true)
				{
				//Select a random player piece
					GameObject randomPlayerChip;
					playerPosition randomPlayerChipScript;
					
					do{
						// Retries until it draws a placed chip. The loop ends because
						// playerHasPlaced guarantees at least one; boardScript4 is set on that
						// last draw.
						randomPlayerChip = playerChips[Random.Range(0,9)];
						randomPlayerChipScript = randomPlayerChip.transform.GetComponent<playerPosition>();

						if (randomPlayerChipScript.isPlaced == true)
						{
							boardScript4 = randomPlayerChipScript.boardSpot.transform.GetComponent<boardPosition>();
						}
						
					} while (randomPlayerChipScript.isPlaced == false);

					StartCoroutine(moveTowardsPosition(placeToDie.transform, randomPlayerChip));

					boardScript4.Vacancy = "V";

					winningArrays[boardScript4.array1-1] = false;
					winningArrays[boardScript4.array2-1] = false;
					playerPieces -=1;
					randomPlayerChipScript.isPlaced = false;
					randomPlayerChipScript.boardSpot = placeToDie;
				}
				playerHasPlaced = false;

				/** Checks which phase we are still in **/ if (playerPhaseOne > 0)
				{
					morrisStatus = gameStatus.playerPlacing;
				}
				else
				{
					morrisStatus = gameStatus.playerMoving;
				}
			}
		} else if (OKTOMOVE == true)
		{
			GUILabel.text = "The game is over.";

			// Play is called every frame while playingSteps is false.
			if (triggeredStepManager.playingSteps == false){
				triggeredStepManager.Play();

			}
		}
	}

	//Coroutine to move a piece onto the board
	IEnumerator moveTowardsPosition(Transform toMoveTo, GameObject toMoveFrom)
	{
		OKTOMOVE = false;
		
		//timer
		_t = 0;
		
		//define a start point
		Vector3 startPos = toMoveFrom.transform.position;
		
		//distance between the 2
		float dist = Vector3.Distance(toMoveFrom.transform.position, toMoveTo.transform.position);
		
		// Vector3.Lerp clamps _t to 1, so the piece lands exactly on the target and the loop ends.
		// If the distance is zero the loop never runs, so dist is never zero inside it.
		while (toMoveFrom.transform.position != toMoveTo.position)
		{
			toMoveFrom.transform.position = Vector3.Lerp(startPos, toMoveTo.position, _t);
			
			//increase timer, speed can be changed in the editor
			_t+= moveSpeed * Time.deltaTime/dist;
			yield return null;
		}
		
		//if it is a piece dying, it sets it to false;
		if (toMoveTo == placeToDie.transform)
		{
			// Pieces sent to placeToDie are hidden when they arrive.
			toMoveFrom.SetActive(false);
		}
		
		OKTOMOVE = true;
		
	}

	//To check three in a row left right
	private bool checkEastWest(string success)
	{
		// Scans every listed centre spot, not just the one that changed. A line counts only while
		// its flag in winningArrays is unset.
		bool isRight = false;

		for (int i = 0; i < checkEastWestGameObjects.Length; i++)
		{
			GameObject doubleCheck = checkEastWestGameObjects[i];

			boardScript2 = doubleCheck.GetComponent<boardPosition>();

			//adjacent spots datas - checking east and west.
			boardScript3 = boardScript2.east.transform.GetComponent<boardPosition>();
			boardScript4 = boardScript2.west.transform.GetComponent<boardPosition>();

			if (boardScript2.Vacancy == success && boardScript3.Vacancy == success
			    && boardScript4.Vacancy == success && winningArrays[boardScript2.array1-1] == false)
			{
				isRight = true;
			}
		} 
		return isRight;
	}

	//To check three in a row up down
	private bool checkNorthSouth(string success)
	{
		bool isRight = false;

		for (int i = 0; i < checkNorthSouthGameObjects.Length; i++)
		{
			//check the center square
			GameObject doubleCheck = checkNorthSouthGameObjects[i];
			
			boardScript2 = doubleCheck.GetComponent<boardPosition>();
			
			//grab script from adjacent squares - checking north and south
			boardScript3 = boardScript2.north.transform.GetComponent<boardPosition>();
			boardScript4 = boardScript2.south.transform.GetComponent<boardPosition>();

			//if all 3 are the same, 3 in a row true
			if (boardScript2.Vacancy == success && boardScript4.Vacancy == success
			    && boardScript3.Vacancy == success && winningArrays[boardScript2.array2-1] == false)
			{
				isRight = true;
			}
		}
		return isRight;
	}

	/// <summary>
	/// Sets isUsed so this spot skips its question next time. Relies on boardScript still being the
	/// spot chosen in playerPlacing.
	/// </summary>
	private void answeredRight()
	{
		wrongAnswer = false;
		morrisStatus = gameStatus.playerRightAnswer;
		
		boardScript.isUsed = true;
		boardScript.nGUIQuestion.SetActive(false);
	}
	
	/// <summary>
	/// A wrong answer forfeits the turn. wrongAnswer stays true, changing the enemy's label text,
	/// until a right answer.
	/// </summary>
	private void answeredWrong()
	{
		wrongAnswer = true;
		if (enemyPhaseOne > 0)
		{
			morrisStatus = gameStatus.enemyPlacing;
		}
		else
		{
			morrisStatus = gameStatus.enemyMoving;
		}
		
		boardScript.nGUIQuestion.SetActive(false);
	}
}
