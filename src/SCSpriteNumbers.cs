/*
 * Draws the integer held in text as a row of digit sprites on child objects, and runs in the
 * Editor too. Start turns the widest digit sprite into the spacing and destroys any existing
 * children. Update creates length child objects, each with a SpriteRenderer, when they are
 * missing. It rebuilds them whenever the child count no longer matches length, and copies the
 * parent's sorting layer with an order one higher. When text parses as an integer, Update clamps
 * it, zero-pads it, writes it back to text and gives each digit the sprite numbers[digit].
 */
using UnityEngine;
using System;
using System.Linq;

[ExecuteInEditMode][Serializable]
public class SCSpriteNumbers : MonoBehaviour {
	[SerializeField] public string text = string.Empty;
	[SerializeField] public int length;
	[SerializeField] public float scale = 1f;

	[SerializeField] public float spaceScale = 1f;

	[SerializeField] public Sprite[] numbers;
	GameObject[] letters;

	float maxWidth;

	string previos = string.Empty;

	void Start()
	{
		float[] sizeOfNumbers = new float[numbers.Length];
		for(int i = 0; i < numbers.Length; i++)
		{
			// Dividing the pixel width by 100 gives world units, so a 64 px wide sprite counts as
			// 0.64.
			sizeOfNumbers[i] = numbers[i].rect.width/100f;
		}

		// Linq Max throws on an empty array, so numbers must hold at least one sprite.
		maxWidth = sizeOfNumbers.Max() * spaceScale;



		//clearing
		if(gameObject.transform.childCount != 0)
		{
			// Destroying from the last index down keeps each remaining index valid.
			for(int i = gameObject.transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(gameObject.transform.GetChild(i).gameObject);
			}
		}
	}

	void Update () 
	{
		if(text.Length==0)
			return;

		if(letters==null)
		{
			letters = new GameObject[length];
			for(int i = 0; i < length; i++)
			{
				letters[i] = new GameObject("letter_" + i);
				letters[i].transform.parent = gameObject.transform;
				letters[i].AddComponent<SpriteRenderer>();
				letters[i].transform.localPosition = Vector3.zero;
			}
		}


		// A rebuild happens when length has been changed or the children were added or removed
		// from outside.
		if(length!= gameObject.transform.childCount || letters.Length!=gameObject.transform.childCount)
		{
			//cleaning
			foreach(GameObject go in letters)
			{
				DestroyImmediate(go);
			}
			foreach(Transform child in gameObject.transform)
			{
				DestroyImmediate(child.gameObject);
			}

			letters = new GameObject[length];
			for(int i = 0; i < length; i++)
			{
				letters[i] = new GameObject("letter_" + i);
				letters[i].transform.parent = gameObject.transform;
				letters[i].AddComponent<SpriteRenderer>();
				letters[i].transform.localPosition = Vector3.zero;

				Vector3 vScale = new Vector3(1f,1,1f);

				letters[i].transform.localScale = scale*vScale;
			}

		}

		if(gameObject.transform.parent!= null)
		{
			SpriteRenderer parentColor = gameObject.transform.parent.gameObject.GetComponent<SpriteRenderer>();

			if(parentColor!=null)
			{
				for(int i = 0; i < length; i++)
				{
					SpriteRenderer childColor = letters[i].GetComponent<SpriteRenderer>();
					if(parentColor!= null)
					{
						// A sorting order one above the parent draws the digits over the parent's
						// sprite.
						childColor.sortingLayerName = parentColor.sortingLayerName;

						childColor.sortingOrder = parentColor.sortingOrder + 1;
					}
				}			
			}
		}


		int id = 0;
		// Text that is not an integer is left alone. The value is zero-padded to length digits,
		// for example 42 with length 5 gives "00042"; it is kept between 0 and the largest number
		// of length digits, so 123 with length 2 shows "99".
		if(int.TryParse(text, out id))
		{
			id = Math.Max(0, Math.Min(id, (int)Math.Pow(10, length) - 1));
			string formatString = string.Empty;
			for(int i = 0; i < length; i ++)
			{
				formatString+= '0';
			}
			// The padded form is written back to text, so later frames parse the same value.
			text = id.ToString(formatString);
			for(int i = 0; i < text.Length; i ++)
			{
				// Each character becomes the index into numbers, so numbers must cover every digit
				// that can appear.
				int iToSprite = int.Parse(text[i].ToString());
				letters[i].GetComponent<SpriteRenderer>().sprite = numbers[iToSprite];
				// The offset uses integer division. With 5 digits the slots are -2 to 2 times
				// maxWidth, centred on the object; with 4 digits they are -2 to 1, so the row sits
				// half a slot to the left.
				letters[i].transform.localPosition = new Vector3((-text.Length/2 + i) * maxWidth ,0,0);
			}
		}
	}
}
