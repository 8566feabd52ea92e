/*
 * Reads polaroid pictures saved in PlayerPrefs and on disk. The picture ids live in one
 * semicolon-terminated string; each id has its own frame and caption keys and a JPEG named after
 * it under the persistent data path.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

public class PolaroidPicture {
	public int picId;
	public int frameId;
	public string picText;
	public Texture2D picTexture;
}

public class PhotoBoothDb {
	public static List<PolaroidPicture> GetAllPics(){
		var pics = new List<PolaroidPicture>();
		var ids = GetPicIds();
		for(int i = 0; i < ids.Count; i++){
			int id = ids[i];
			pics.Add(GetPicById(id));
		}

		return pics;
	}

	public static PolaroidPicture GetPicById(int id){
		var pic = new PolaroidPicture();
		pic.picId = id;
		pic.frameId = PlayerPrefs.GetInt("velnotia_frame_for_pic_" + id, 0);
		pic.picText = PlayerPrefs.GetString("velnotia_text_for_pic_" + id, "#cheetah");
		pic.picTexture = LoadTexForPic(id);

		return pic;
	}

	public static int NewPicId{
		get{
			return PlayerPrefs.GetInt("velnotia_booth_id", 0);
		}
		set{
			PlayerPrefs.SetInt("velnotia_booth_id", value);
		}
	}

	public static string PicIdsList{
		get{
			return PlayerPrefs.GetString("velnotia_booth_pic_ids", string.Empty);
		}
		set{
			PlayerPrefs.SetString("velnotia_booth_pic_ids", value);
		}
	}

	static List<int> GetPicIds(){
		var ids = new List<int>();
		var list = PicIdsList;
		string[] idsString = list.Split(';');
		// Length-1 skips the empty piece after the last ';': "3;7;" splits into "3", "7", "" and
		// yields ids 3 and 7, while an empty list yields none.
		for(int i = 0; i < idsString.Length-1; i++){
			int id = Convert.ToInt32(idsString[i]);
			ids.Add(id);
		}

		return ids;
	}

	static void AddPicId(int id){
		// Each id gets a trailing ';', which GetPicIds depends on.
		PicIdsList += id + ";";
	}

	static void RemovePicId(int id){
		var ids = GetPicIds();
		// List.Remove drops only the first matching id.
		ids.Remove(id);

		string list = string.Empty;
		for(int i = 0; i < ids.Count; i++){
			list += ids[i] + ";";
		}

		PicIdsList = list;
	}

	public static string GetFilenameForId(int id){
		return "polaroid_pic_" + id + ".jpg";
	}

	public static string GetPathForId(int id){
		return Path.Combine(Application.persistentDataPath, GetFilenameForId(id));
	}

	public static Texture2D LoadTexForPic(int picId){
		var path = GetPathForId(picId);
		Texture2D tex = null;

		if(File.Exists(path)){
			var bytes = File.ReadAllBytes(path);
			tex = new Texture2D(2, 2);
			// LoadImage resizes the 2 by 2 texture to the decoded image; with no file the result
			// is null.
			tex.LoadImage(bytes);
		}

		return tex;
	}
}
