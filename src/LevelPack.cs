/*
 * Save data read from and written to XML by XmlSerializer under the root all_levels: the list of
 * levels, the total score, character flags, item counts and settings.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

[XmlRoot("all_levels")]
public class LevelPack
{
	[XmlArray("levels"), XmlArrayItem("level")]
	public Level[] levels;
	public int totalScore;
	
	public CharacterType selectedCharacter;
	public bool grannyActive;
	public bool dogActive;
	public bool girlActive;
	public bool rabbitActive;

	public int starsCount = 3;
	public int bottlesCount = 5;
	public int magnetsCount = 7;
	public int portalsCount = 3;

	public bool soundEffectsEnabled = true;
	public bool musicEnabled = true;

	public bool showAd = true;

    public void Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LevelPack));
		// FileMode.Create truncates any existing file, so each save replaces the whole file.
		using(FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static LevelPack Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer (typeof(LevelPack));
		// FileMode.Open throws if the file is absent; field initializers such as starsCount = 3
		// stay in effect for any element missing from the XML.
		using(FileStream stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize (stream) as LevelPack;
        }
    }
	
	public void AddLevel(Level levelToAdd)
	{
		// Works even when levels is null, since AddItem then starts a one-item array; each call
		// copies the whole array.
		levels = levels.AddItem(levelToAdd);
	}
}
