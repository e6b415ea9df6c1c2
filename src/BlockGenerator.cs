/*
 * Builds and scrolls endless waves of blocks on a 7 by 7 grid. GenFace fills a grid with random
 * rectangular blocks around optional blank cells, mirrors it, and turns it into block rectangles.
 * It keeps the face only if GoodWave accepts its total charge. KeepAlive keeps faces queued and
 * spawns the next one whenever the BlockSpawnTrigger reports empty. Each cell holds an encoded ID
 * whose hundreds digit is the block type and thousands digit its colour level, with mirror offsets
 * added above that; Update moves the generator, and with it every spawned wave, toward negative z.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockGenerator : MonoBehaviour {

	/// <summary>
	/// Grid size; the flip and blanking code indexes the middle and last rows and columns as fixed
	/// 3 and 6, so these stay at 7.
	/// </summary>
	private const int WIDTH = 7;
	private const int HEIGHT = 7;
	/// <summary>
	/// Size of one grid cell in the wave's local space; a block at originX 2 sits 5.9 units along
	/// local y.
	/// </summary>
	private const float X_OFFSET = 2.95f;
	private const float Y_OFFSET = 2.7f;
	private const float Z_OFFSET = -20f;
	/// <summary>
	/// Speed range in units per second; Update lerps from MIN to MAX over MAX_DURATION seconds.
	/// </summary>
	private const float MIN_SPEED = 0.5f;
	private const float MAX_SPEED = 1.25f;
	private const float MAX_DURATION = 1200;

	public enum Symmetry {
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3
	}
	
	private struct BlockData {
		public int originX, originY;
		public int width, height;
	}

	/// <summary>
	/// Weighted entry for GetRandomObject, which expects the weights in one array to total 100.
	/// </summary>
	private struct ObjectProb {
		public object value;
		public int probability;    //SUM UP TO 100

		public ObjectProb(object _value, int _probability) {
			this.value = _value;
			this.probability = _probability;
		}
	}

	private enum BlockType {
		Normal = 0,
		Hard = 1,
		Ball = 2,
		Explosive = 3,
		Energy = 4
	};

    public Symmetry Symmetric;

    public Vector3 SpawnPoint;

	public GameObject SmallestBlock;

    public int TotalWaves;
    public int GeneratedWaves;

    /// <summary>
    /// Accepted faces waiting to be spawned, each keyed by encoded block ID.
    /// </summary>
    private Queue<Dictionary<int, BlockData>> m_BlockQueue = new Queue<Dictionary<int, BlockData>>();

	/// <summary>
	/// Root objects of spawned blocks, used by Empty and GetZeroBlock; destroyed ones are pruned
	/// each frame in Update.
	/// </summary>
	private List<GameObject> m_Blocks = new List<GameObject>();

	//NEW FOR ENDLESS
	public float MoveSpeed = 0.5f;
	private BlockSpawnTrigger m_SpawnTrigger;

	/// <summary>
	/// Type codes 100 to 500 become the hundreds digit read back by GetTypeForID: Normal 50, Hard
	/// 10, Ball 15, Explosive 10, Energy 15.
	/// </summary>
	private ObjectProb[] m_TypeIntProbs = new ObjectProb[]
    { new ObjectProb(100, 50),
		new ObjectProb(200, 10),
		new ObjectProb(300, 15),
		new ObjectProb(400, 10),
		new ObjectProb(500, 15)
    };

    /// <summary>
    /// None has zero weight, so every generated face is mirrored at least one way.
    /// </summary>
    private ObjectProb[] m_SymmetryProbs = new ObjectProb[]
    { new ObjectProb(Symmetry.None, 0),
		new ObjectProb(Symmetry.Horizontal, 25),
		new ObjectProb(Symmetry.Vertical, 25),
		new ObjectProb(Symmetry.Both, 50)
    };
	
	private float m_Elapsed = 0f;

	public bool debugStopWaves = false;


	// Use this for initialization
	void Start () 
	{
		m_SpawnTrigger = Object.FindObjectOfType<BlockSpawnTrigger>();

		// Ascending order lets GetRandomObject walk cumulative ranges from the rarest entry;
		// entries of equal weight may land in either order.
		System.Array.Sort(m_TypeIntProbs, (ObjectProb x, ObjectProb y) => x.probability.CompareTo(y.probability));
		System.Array.Sort(m_SymmetryProbs, (ObjectProb x, ObjectProb y) => x.probability.CompareTo(y.probability));
	}

	IEnumerator KeepAlive()
	{
		while(true)
		{
			// Count is read once per tick, and a GenFace can run for several frames, so more than
			// one may run at once and the queue can pass ten.
			int count = m_BlockQueue.Count;
			if(count < 10)
			{
				StartCoroutine(GenFace());
			}

			// At most one wave spawns per second, and only while the trigger reports empty.
			if( count > 0 && m_SpawnTrigger.Empty )
			{
				GenerateWave(m_BlockQueue.Dequeue());
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	private void PrintFace(int[,] face)
	{
		string s = string.Empty;
		for(int h = 0; h < face.GetLength(0); ++h)
		{
			for(int w = 0; w < face.GetLength(1); ++w)
			{
				s += string.Format("{0:D6} ", face[h, w]);
			}
			s += "\n";
		}
	}

	private void PrintBlocks(Dictionary<int, BlockData> blocks)
	{
		string s = string.Empty;
		foreach(KeyValuePair<int, BlockData> kvp in blocks)
		{
			s += "ID:" + kvp.Key + " OriginX:" + kvp.Value.originX + " OriginY:" + kvp.Value.originY + " Width:" + kvp.Value.width + " Height" + kvp.Value.height + "Type: " + GetTypeForID(kvp.Key) + "\n";
		}
	}

	/// <summary>
	/// Retries every frame until a face passes GoodWave, then enqueues it; TotalWaves counts
	/// accepted faces and so raises the charge target for later ones.
	/// </summary>
	private IEnumerator GenFace()
	{
		bool isGood = false;
		while(!isGood)
		{
			int[,] structure = GenerateStructure();
			Symmetric = (Symmetry)GetRandomObject(m_SymmetryProbs);

			switch(Symmetric)
			{
			case Symmetry.None:
				break;
			case Symmetry.Horizontal:
				structure = HorizontalFlip(structure);
				break;
			case Symmetry.Vertical:
				structure = VerticalFlip(structure);
				break;
			case Symmetry.Both:
				structure = VerticalFlip(HorizontalFlip(structure));
				break;
			}

			Dictionary<int, BlockData> data = GenerateBlockData(structure);
			
			isGood = GoodWave(data);


            if (isGood)
            {
                PrintFace(structure);
                PrintBlocks(data);
                m_BlockQueue.Enqueue(data);

                TotalWaves++;
            }

			yield return null;
		}
	}

	/// <summary>
	/// Copies rows 0 to 2 onto rows 6 to 4 and leaves middle row 3 as it is. A copied cell that
	/// differs from the middle row in its column gets 10000 added, making the mirror a separate
	/// block: ID 1101 in rows 0 and 1 becomes 11101 in rows 5 and 6, which still reads as type
	/// digit 1 and level 1. A block running through the middle keeps its ID and spans both halves;
	/// blank source cells are skipped.
	/// </summary>
	private int[,] HorizontalFlip(int[,] face)
	{
		int middle = 3;
		for (int row = 0; row < 3; ++row)
		{
			for(int col = 0; col < WIDTH; ++col)
			{
				if(face[row, col] < 0)
					continue;

				face[6-row, col] = face[row, col];
				if (face[middle, col] != face[6-row, col])
					face[6 - row, col] += 10000;
			}
		}
		return face;
	}

	/// <summary>
	/// Mirrors columns 0 to 2 onto 6 to 4 the same way, with an offset of 100000 so it stays apart
	/// from the horizontal one; Both flips horizontally first, so an ID may carry 110000 extra.
	/// </summary>
	private int[,] VerticalFlip(int[,] face)
	{
		int middle = 3;
		for (int col = 0; col < 3; ++col)
		{
			for(int row = 0; row < HEIGHT; ++row)
			{
				if(face[row, col] < 0)
					continue;

				face[row, 6 - col] = face[row, col];
				if (face[row, middle] != face[row, 6-col])
					face[row, 6 - col] += 100000;
			}
		}
		return face;
	}

	/// <summary>
	/// Rolls 1 to 100 and returns the first entry whose running weight total reaches the roll. With
	/// sorted type weights 10, 10, 15, 15, 50, a roll of 60 passes totals 10, 20, 35 and 50 and
	/// lands on the 50 entry, Normal. Null comes back only when the roll exceeds the total.
	/// </summary>
	private object GetRandomObject(ObjectProb[] probs)
	{
		int percentageChance = Random.Range(1, 101);
		int chanceCounter = 0;
		foreach(ObjectProb prob in probs)
		{
			chanceCounter += prob.probability;
			if(percentageChance <= chanceCounter)
			{
				return prob.value;
			}
		}
		return null;
	}

	private int GetBlockDimension()
	{
		// Integer Random.Range excludes its maximum, so sizes run from 1 to 7.
		return Random.Range(1, 8);
	}

	/// <summary>
	/// Scans row by row for the first empty cell and picks a random size, type and level. It writes
	/// id + type + level there row by row, clipped at the grid edge. A row that runs into an
	/// occupied cell is not written, nor are any later rows of that block. If even the first row
	/// fails, the same cell is retried with a new size and type.
	/// </summary>
	private int[,] GenerateStructure()
	{
		int id = 1;
		int[,] face = new int[WIDTH,HEIGHT];
        
		face = NegativeSpace(face);
		
		while (true)
		{
			bool empty = false;
			int y = -1;
			int x = -1;

			//find set of empty spots
			for (int r = 0; r < face.GetLength(0); ++r)
			{
				for (int c = 0; c < face.GetLength(1); ++c)
				{
					if (face[r,c] == 0)
					{
						y = r; x = c;
						empty = true;
						break;
					}
				}

				if (empty)
					break;
			}

			//if array is full, then we have filled face
			//so, we exit
			if (!empty)
				break;


			//get width, height. validate against bounds of the face
			int height = GetBlockDimension();
			int width = GetBlockDimension();

			//get type and level
			int type = (int)GetRandomObject(m_TypeIntProbs);
			// Level 1000, 2000 or 3000 becomes the thousands digit, which picks the tint in
			// GetColorForID.
			int level = Random.Range(1,4) * 1000;
			
			bool noSpace = false;
			int[] tmpArr = new int[width];
			//attempt to fill from (x,y) to (height,width) with id
			for (int h = 0; h < height && (y+h) < face.GetLength(0); ++h)
			{
				for (int w = 0; w < width && (x+w) < face.GetLength(1); ++w)
				{
					if (face[y+h,x+w] == 0)
					{
						//fill array with id
						tmpArr[w] = id + type + level;
					}
					else
					{
						noSpace = true;
						break;
					}
				}

				if (!noSpace)
				{
					for (int i = 0; i < tmpArr.Length && (x+i) < face.GetLength(1); ++i)
					{
						face[y+h,x+i] = tmpArr[i];
					}
				}
			}

			// An id is used up only when its first row was placed, so it stays below 100.
			if (face[y,x] != 0)
				++id;
		}

		return face;
	}

	/// <summary>
	/// Makes one rectangle per positive ID: the first cell met in row order is the origin, height
	/// counts matching cells down the origin's column and width counts matching cells along its
	/// row. Blank -1 cells give no entry.
	/// </summary>
	private Dictionary<int, BlockData> GenerateBlockData(int[,] face)
	{
		Dictionary<int,BlockData> structure = new Dictionary<int,BlockData>();
		
		for (int h = 0; h < face.GetLength(0); ++h)
		{
			for (int w = 0; w < face.GetLength(1); ++w)
			{
				int id = face[h,w];
				if (!structure.ContainsKey(id) && id > 0)
				{
					BlockData b = new BlockData();
					b.originX = w;
					b.originY = h;
                    
					for (int y = h; y < face.GetLength(0); ++y)
					{
						if (face[y,w] == id)
							++b.height;
					}
                    
					for (int x = w; x < face.GetLength(1); ++x)
					{
						if(face[h,x] == id)
							++b.width;
					}
					structure.Add(id, b);
				}
			}
		}
		
		return structure;
	}

	/// <summary>
	/// Spawns one face under a new "wave" child of this generator, so the wave moves with it. Each
	/// block is placed by its grid origin and scaled by its width and height. It gets its type's
	/// material, and its first child gets that type's behaviour component.
	/// </summary>
	private GameObject GenerateWave(Dictionary<int, BlockData> structure)
	{
		GameObject wave = new GameObject("wave");
        wave.transform.SetParent(transform);
		wave.AddComponent<DestroyWhenNoChildren>();

		wave.transform.eulerAngles = new Vector3(180, 0, 90);
		wave.transform.position = SpawnPoint;

		foreach (KeyValuePair<int, BlockData> kvp in structure)
		{
			if (kvp.Key < 0)
				continue;	// This is a space where we don't spawn blocks

			GameObject spawn = Instantiate(SmallestBlock);
			spawn.name = "ID:" + kvp.Key;
            spawn.transform.SetParent(wave.transform);
			spawn.transform.rotation = Quaternion.identity;
			// Grid rows map to local x and columns to local y.
			spawn.transform.localPosition = new Vector3(kvp.Value.originY * Y_OFFSET, kvp.Value.originX * X_OFFSET, Z_OFFSET/2);
			// After local placement, world z is set to the spawn point's z, so all blocks of a
			// wave start at the same depth.
			spawn.transform.position = new Vector3(spawn.transform.position.x, spawn.transform.position.y, m_SpawnTrigger.SpawnPoint.position.z);
			spawn.transform.localScale = new Vector3(spawn.transform.localScale.x * kvp.Value.width, spawn.transform.localScale.y * kvp.Value.height, spawn.transform.localScale.z);
			BlockType type = GetTypeForID(kvp.Key);
			spawn.transform.GetChild(0).GetComponent<MeshRenderer>().material = Resources.Load<Material>(GetMaterialForType(type));
			// Only Normal blocks are tinted, by their level digit; the other types keep their
			// material colour.
			if (type == BlockType.Normal)
				spawn.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_TintColor", GetColorForID(kvp.Key));

			//Apply block scripts for behavior
			switch (type){
				case BlockType.Normal:
				default:
				Block block = spawn.transform.GetChild(0).gameObject.AddComponent<Block>();
					break;
				case BlockType.Hard:
				block = spawn.transform.GetChild(0).gameObject.AddComponent<HardBlock>();
					break;
				case BlockType.Ball:
				block = spawn.transform.GetChild(0).gameObject.AddComponent<BallBlock>();
					break;
				case BlockType.Explosive:
				// The explosion radius follows the block's grid width and height.
				block = spawn.transform.GetChild(0).gameObject.AddComponent<ExplodeBlock>();
					((ExplodeBlock)block).SetExplosionRadius(kvp.Value.width, kvp.Value.height);
					break;
				case BlockType.Energy:
				block = spawn.transform.GetChild(0).gameObject.AddComponent<EnergyBlock>();
					break;
			}

			m_Blocks.Add(spawn);
		}
        GeneratedWaves++;
		return wave;
	}

	/// <summary>
	/// Marks cells -1 so no block is placed there, each with a one-in-four chance: the middle row,
	/// the middle column, and each of four square rings counted in from the edge (ring 3 is the
	/// centre cell alone).
	/// </summary>
	private int[,] NegativeSpace(int[,] face)
	{
		int middle = 3; //hCenter
		int middle2 = 3; //vCenter

		if (Random.Range(0,4) == 0)
		{
			for (int i = 0; i < WIDTH; ++i)
			{
				face[middle,i] = -1;
			}
		}

		if (Random.Range(0,4) == 0)
		{
			for (int i = 0; i < HEIGHT; ++i)
			{
				face[i,middle2] = -1;
			}
		}
		
		for (int i = 0; i < 4; ++i) //0:3
		{
			if (Random.Range(0,4) != 0)
				continue;
            
			for (int x = i; x < HEIGHT - i; ++x)
			{
				face[i,x] = -1;
			}
			for (int y = i; y < WIDTH - i; ++y)
			{
				face[y,i] = -1;
			}
			for (int x = i; x < HEIGHT - i; ++x)
			{
				face[WIDTH-i-1,x] = -1;
			}
			for (int y = i; y < WIDTH - i; ++y)
			{
				face[y,HEIGHT-i-1] = -1;
			}
		}
		
		return face;
	}

	private bool InCorner(BlockData block)
	{
		return block.originX == 0 ||
			block.originY == 0 ||
				(block.originX + block.width == HEIGHT) ||
					(block.originY + block.height == WIDTH);
	}

	/// <summary>
	/// Each block adds charge by type: Normal 5, Hard 10, Ball and Explosive -10, Energy -5.
	/// Example: three Normal, one Hard and one Ball give 15 + 10 - 10 = 15, accepted while
	/// TotalWaves is 22 to 39.
	/// </summary>
	private bool GoodWave(Dictionary<int, BlockData> blocks)
	{
        if (blocks.Count == 0)
            return false;

		int totalCharge = 0;
		
		// Calculate the total charge of the wave

		foreach(KeyValuePair<int, BlockData> block in blocks)
		{
			BlockType type = GetTypeForID(block.Key);
			
			switch(type) {
			case BlockType.Normal:
			default:
				totalCharge += 5;
				break;
			case BlockType.Hard:
				totalCharge += 10;
				break;
			case BlockType.Ball:
				totalCharge -= 10;
				break;
			case BlockType.Explosive:
				totalCharge -= 10;
				break;
			case BlockType.Energy:
				totalCharge -= 5;
				break;
			}
		}
		
		// Charge must lie in 0..100 and within 4 of half the wave count, at most 100, so waves grow
		// stronger as more are queued; integer division makes 5 waves target 2.
		return (totalCharge >= 0 && totalCharge <= 100) && Mathf.Abs(Mathf.Min(TotalWaves/2, 100) - totalCharge) < 5 ;
	}

	private BlockType GetTypeForID(int id)
	{
		// Reads the hundreds digit, so 2303 gives 3, Ball; mirror offsets sit in higher digits and
		// leave it unchanged, and any other digit falls back to Normal.
		int idx = (id / 100) % 10;
		switch(idx)
		{
			case 1:
			default:
				return BlockType.Normal;
			case 2:
				return BlockType.Hard;
			case 3:
				return BlockType.Ball;
			case 4:
				return BlockType.Explosive;
			case 5:
				return BlockType.Energy;
		}
	}

	private Color GetColorForID(int id)
	{
		// The thousands digit is the level from GenerateStructure, so 2303 gives 2, the second
		// colour; each colour has alpha 0.5.
		int idx = (id / 1000) % 10;
		float alpha = 0.5f;

		switch(idx)
		{
			case 1:
			default:
			return new Color(225.0f/255.0f, 110.0f/255.0f, 255.0f/255.0f, alpha);
			case 2:
			return new Color(190.0f/255.0f, 250.0f/255.0f, 80.0f/255.0f, alpha);
			case 3:
			return new Color(250.0f/255.0f, 130.0f/255.0f, 30.0f/255.0f, alpha);
		}
	}
	private Color GetColorForType(BlockType blockType)
	{
		switch(blockType)
		{
			case BlockType.Hard:
			default:
			return Color.blue;
		case BlockType.Ball:
			return Color.green;
		
		case BlockType.Explosive:
			return Color.red;
			case BlockType.Energy:
			return Color.magenta;
		}
	}

	private string GetMaterialForType(BlockType blockType)
	{
		switch(blockType)
		{
		case BlockType.Normal:
		default:
			return "InGame/Materials/boxMT";
		case BlockType.Hard:
			return "InGame/Materials/opaaue/boxMT_blue_opaque";
			
		case BlockType.Ball:
			return "InGame/Materials/opaaue/boxMT_green_opaque";
			
		case BlockType.Explosive:
			return "InGame/Materials/opaaue/boxMT_red_opaque";

		case BlockType.Energy:
			return "InGame/Materials/opaaue/boxMT_purple_opaque";
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_Blocks.RemoveAll(item => item == null);

		m_Elapsed += Time.deltaTime;
		// Mathf.Lerp clamps its fraction, so speed is 0.875 at 600 s and stays at 1.25 from 1200 s
		// on.
		MoveSpeed = Mathf.Lerp(MIN_SPEED, MAX_SPEED, m_Elapsed/MAX_DURATION);

		// Moving the generator carries every wave parented to it.
		transform.position -= new Vector3(0, 0, Time.deltaTime * MoveSpeed);
	}

	public bool Empty()
	{
		return m_Blocks.Count == 0;
	}

	public Transform GetZeroBlock()
	{
		// Returns the earliest-added block still alive, or null when none remain.
		return m_Blocks.Count == 0 ? null : m_Blocks[0].transform;
	}

	/// <summary>
	/// The spawning loop restarts each time the component is enabled.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(KeepAlive());
	}

	/// <summary>
	/// Restarts the speed ramp and wave counters and destroys all spawned blocks.
	/// </summary>
	public void Reset()
	{
		m_Elapsed = 0;
		TotalWaves = 0;
		GeneratedWaves = 0;
		foreach(GameObject go in m_Blocks)
		{
			Destroy(go);
		}
		m_Blocks.Clear();
	}
}
