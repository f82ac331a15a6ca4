/*
 * Spawns the chosen player character at this marker and can record its jumps as point paths saved
 * to XML. On a level-loaded execution-order event, PlaceCharacter raises a character request, and
 * the STSend reply reaches PCharacter, which instantiates the matching prefab here. With
 * writeTraectories off the marker then destroys itself. With it on, the marker rides along as the
 * player's child while WriteTraectory watches the player's Rigidbody2D and WriteSingleTraectory
 * samples each airborne stretch. Recorded paths collect in one Traectories object, which is saved
 * when the component is disabled.
 */
using System.Collections;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class TPoint
{
    public float x;
    public float y;

    /// <summary>
    /// Serialized as an XML attribute named position on each point element, separately from the x
    /// and y coordinates; its default text stays unless a caller changes it.
    /// </summary>
    [XmlAttribute("position")]
    public string pos = "pos";
}

public class Traectory
{
    [XmlArray("traectory")]
    [XmlArrayItem("points")]
    public TPoint[] points;

    public void AddPoint(TPoint pointToAdd)
    {
        // points is reassigned to whatever AddItem returns, so after a call the field, not any
        // earlier array reference, holds the new point.
        points = points.AddItem(pointToAdd);
    }

    /// <summary>
    /// Sums straight-line distances between consecutive points in the XY plane: for (0,0), (3,4),
    /// (3,10) it gives 5 + 6 = 11. With fewer than two points the loop does not run and the result
    /// is 0.
    /// </summary>
    public float GetLength()
    {
        float res = 0;
        for (int i = 0; i < points.Length - 1; i++)
        {
            Vector3 first = new Vector3(points[i].x, points[i].y, 0);
            Vector3 second = new Vector3(points[i + 1].x, points[i + 1].y, 0);

            res += Vector3.Distance(first, second);
        }

        return res;
    }

    /// <summary>
    /// Shifts every point so the first lands on the origin, so (2,3),(5,7) becomes (0,0),(3,4).
    /// points[0] is zeroed only after the loop because each later point subtracts its original
    /// coordinates, and at least one point is needed.
    /// </summary>
    public void Normalize()
    {
        for (int i = 1; i < points.Length; i++)
        {
            points[i].x -= points[0].x;
            points[i].y -= points[0].y;
        }

        points[0].x = 0;
        points[0].y = 0;
    }
    public Traectory()
    {

    }
}

public class Traectories
{
    [XmlArray("traectories")]
    public Traectory[] traectories;

    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(Traectories));
        using (var stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static Traectories Load(string path)
    {
        var serializer = new XmlSerializer(typeof(Traectories));
        using (var stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize(stream) as Traectories;
        }
    }

    public void addTraectory(Traectory toAdd)
    {
        traectories = traectories.AddItem(toAdd);
    }


    public Traectories()
    {

    }
}

[System.Serializable]
public class CPlayerMarker : MonoBehaviour {

    [SerializeField] public GameObject rabbitPrefab;
    [SerializeField] public GameObject girlPrefab;
    [SerializeField] public GameObject grannyPrefab;
    [SerializeField] public GameObject dogPrefab;

	[SerializeField] public bool writeTraectories;

    Rigidbody2D _rigidbody;
    bool writingTraectory = false;

    Traectories allTraectories;

    void OnEnable()
    {
        Events.instance.AddListener<EVTCharacter>(PCharacter);
        Events.instance.AddListener<EVTExecutionOrder>(PlaceCharacter);
    }
    
    void OnDisable()
    {
        Events.instance.RemoveListener<EVTCharacter>(PCharacter);
        Events.instance.RemoveListener<EVTExecutionOrder>(PlaceCharacter);

		if (writeTraectories && allTraectories != null && allTraectories.traectories != null && allTraectories.traectories.Length > 0)
        {
            allTraectories.Save(Application.persistentDataPath + "/xml/traectories.xml");
        }
    }

    void PlaceCharacter(EVTExecutionOrder e)
    {
	switch (e.type)
        {
            case (ExecutionOrderEventType.EOLevelLoaded):
                {
                    Events.instance.Raise(new EVTCharacter(SendType.STRequest, CharacterType.CTNone));
                    break;
                }
        }
    }

    void PCharacter(EVTCharacter e)
    {
        // PlaceCharacter's own STRequest also arrives here, so anything but STSend is ignored.
        if (e.sendType != SendType.STSend)
            return;

        GameObject player = null;

        switch (e.selected)
        {
            case (CharacterType.CTRabbit):
                {
                    player = Instantiate(rabbitPrefab) as GameObject;
                    break;
                }

            case (CharacterType.CTGirl):
                {
                    player = Instantiate(girlPrefab) as GameObject;
                    break;
                }

            case (CharacterType.CTGranny):
                {
                    player = Instantiate(grannyPrefab) as GameObject;
                    break;
                }

            case (CharacterType.CTDog):
                {
                    player = Instantiate(dogPrefab) as GameObject;
                    break;
                }
        }

        player.transform.parent = null;
        player.transform.position = this.gameObject.transform.position;

		if (!writeTraectories) {
            Destroy (this.gameObject); 
		} else {
            // Parenting the marker to the player at local zero makes its world position follow the
            // player, and that position is what WriteSingleTraectory samples.
            this.gameObject.transform.parent = player.transform;
            this.gameObject.transform.localPosition = Vector3.zero;

            _rigidbody = player.GetComponent<Rigidbody2D> ();
            allTraectories = new Traectories ();

            StartCoroutine (WriteTraectory ());
		}
    }

    IEnumerator WriteTraectory()
    {
        while (this.enabled)
        {
            if (_rigidbody.velocity.y != 0 && !writingTraectory)
            {
                Debug.Log("jump detected");

                StartCoroutine(WriteSingleTraectory());
            }

            yield return null;
        }

        yield return null;
    }

    IEnumerator WriteSingleTraectory()
    {
        if (writingTraectory)
            yield break;

        writingTraectory = true;
        Traectory currentTraectory = new Traectory();

        // A recording lasts while vertical velocity is not exactly zero and takes one point per
        // physics step; it is appended to allTraectories only once that velocity reads 0.
        while (_rigidbody.velocity.y != 0)
        {
            TPoint currentPoint = new TPoint();

            currentPoint.x = this.gameObject.transform.position.x;
            currentPoint.y = this.gameObject.transform.position.y;

            currentTraectory.AddPoint(currentPoint);

            yield return new WaitForFixedUpdate();
        }

        allTraectories.addTraectory(currentTraectory);

		writingTraectory = false;

        yield return null;
    }

	// Use this for initialization
	void Start () {
	
	}
}
