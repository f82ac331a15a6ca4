/*
 * Draws the level progress bar: a fill that grows with the player's horizontal advance, a marker
 * at its tip and one star per checkpoint. Start writes the two numeric parts of the scene name
 * into the level labels. DelayedStart runs once, after the character is placed. It measures the
 * track between the theme's start banner and finish, builds the stars and the bar, and starts
 * DrawProgress repeating every 0.05 s. CheckPoint lights the star nearest the player's current bar
 * position when a checkpoint death-type event arrives.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class CProgress : MonoBehaviour {

    [SerializeField] private Sprite fillBar;
    [SerializeField] private Sprite emptyStar;
    [SerializeField] private Sprite shineStar;
    [SerializeField] private GameObject progressMarker;

    [SerializeField] private SCSpriteNumbers levelPrefix;
    [SerializeField] private SCSpriteNumbers levelSuffix;

    private GameObject[] stars;

    private float startOffset;
    private float distance;

    /// <summary>
    /// Keeps a repeated character-placed event from building the stars and starting the redraw a
    /// second time.
    /// </summary>
    private bool alredyStarted = false;

    private GameObject progressBar;
    private SpriteRenderer barRenderer;

    private GameObject player;

    void OnEnable()
    {
        Events.instance.AddListener<EVTDie>(CheckPoint);
        Events.instance.AddListener<EVTExecutionOrder>(ProceedExecutionOrder);
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EVTDie>(CheckPoint);
        Events.instance.RemoveListener<EVTExecutionOrder>(ProceedExecutionOrder);
    }

    void ProceedExecutionOrder(EVTExecutionOrder e)
    {
        switch (e.type)
        {
            case (ExecutionOrderEventType.EOCharacterPlaced):
                {
                    DelayedStart();
                    break;
                }
        }
    }

	// Use this for initialization
	void Start () {
        // Scene names are split on '_', so "02_07" shows 2 and 7, with int.Parse dropping the
        // leading zeros.
        string[] s = Application.loadedLevelName.Split('_');
        levelPrefix.text = int.Parse(s[0]).ToString();
        levelSuffix.text = int.Parse(s[1]).ToString();
	}
	
	void DelayedStart () {
        if (alredyStarted)
            return;

        alredyStarted = true;

        player = GameObject.FindGameObjectWithTag("Player");

        if (player != null)
        {
            startOffset = player.transform.position.x;
        }

        string[] s = Application.loadedLevelName.Split('_');

        string firstName = string.Empty;

        // Only the prefixes 01, 02 and 03 map to a theme; any other prefix leaves firstName empty
        // for the lookups below.
        if (s[0].Equals("01"))
            firstName = "forest";

        else if (s[0].Equals("02"))
            firstName = "desert";

        else if (s[0].Equals("03"))
            firstName = "winter";


        Vector3 startPos = new Vector3(GameObject.Find(firstName + "_start_baner").transform.position.x, 0f, 0f);

        Vector3 endPos = new Vector3(GameObject.Find(firstName + "_finish").transform.position.x, 0f, 0f);

        distance = Vector3.Distance(startPos, endPos);

        GameObject[] checkPoints = GameObject.FindGameObjectsWithTag("CheckPoint");

        if (checkPoints != null)
        {
            stars = new GameObject[checkPoints.Length];

            for (int i = 0; i < stars.Length; i++)
            {
                stars[i] = new GameObject("Star");
                stars[i].transform.parent = this.gameObject.transform;
                stars[i].transform.localPosition = Vector3.zero;

                SpriteRenderer render = stars[i].AddComponent<SpriteRenderer>();
                render.sprite = emptyStar;
                render.sortingLayerName = "GUI";
                render.sortingOrder = 10;

                // A star's bar position is the fraction of the track covered at the checkpoint.
                // With distance 100, startOffset 10 and a checkpoint at x 60, distanceToStar is 50
                // and the fraction is 0.5, so a 400-pixel fill gives 400 × 0.01 × 0.5 = 2 units.
                float distanceToStar = distance - checkPoints[i].transform.position.x + startOffset;

                stars[i].transform.localPosition = new Vector3((1f - distanceToStar / distance) * (fillBar.rect.width * 0.01f), 0f, 0f);
            }
        }

        // Sorted by world x so index order runs along the bar.
        stars = stars.OrderBy(a => a.transform.position.x).ToArray();

        this.progressBar = new GameObject("Bar");
        progressBar.transform.parent = this.gameObject.transform;
        progressBar.transform.localPosition = Vector3.zero;

        barRenderer = progressBar.AddComponent<SpriteRenderer>();
        barRenderer.sortingLayerName = "GUI";
        barRenderer.sortingOrder = 4;

        InvokeRepeating("DrawProgress", 0.05f, 0.05f);	
	}

    void DrawProgress()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (player == null)
            return;

        float distanceToPlayer = distance - player.transform.position.x + startOffset;

        Rect fillRect = fillBar.rect;

        // Cropping the source rect to the covered fraction, kept within 0..1, makes the bar grow
        // from its left edge.
        fillRect.width *= Mathf.Clamp01(1f - distanceToPlayer / distance);

        progressMarker.transform.localPosition = new Vector3(fillRect.width / 100f - 0.4f, -0.4f, 0f);

        // The new sprite is centred on its pivot, so moving it right by half its width in units
        // (pixels / 200) keeps its left edge at the parent origin; a 200-pixel fill is centred at
        // 1.
        progressBar.transform.localPosition = new Vector3(0 + fillRect.width / 200f, 0f, 0f);

        // A new Sprite is created on every redraw; the one it replaces is destroyed.
        Sprite newSprite = Sprite.Create(fillBar.texture, fillRect, new Vector2(0.5f, 0.5f), 100);

        if (barRenderer.sprite != null)
            Destroy(barRenderer.sprite);
        barRenderer.sprite = newSprite;
    }

    void CheckPoint(EVTDie e)
    {
        if (!e.dieType.Equals(DieType.CheckPoint))
            return;

        for (int i = 0; i < stars.Length; i++)
        {
            if(stars[i].GetComponent<SpriteRenderer>().sprite.Equals(emptyStar))
            {
                // starDist is the player's current bar position, computed the same way as the star
                // placement. The first still-empty star within 0.1 units of it is lit, and break
                // stops after that one.
                float starDist = 1f - ( distance - player.transform.position.x + startOffset) / distance;
                starDist *= (fillBar.rect.width * 0.01f);

                if (Mathf.Abs(stars[i].transform.localPosition.x - starDist) < 0.1f)
                {
                    stars[i].GetComponent<SpriteRenderer>().sprite = shineStar;
                    break;
                }
            }
        }
    }
}
