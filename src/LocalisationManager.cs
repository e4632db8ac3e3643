using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class LocalisationManager : SingletonMonoBehaviour<LocalisationManager>
{
	[SerializeField] private List<LanguageAsset> languageAssets = new List<LanguageAsset>();
	[SerializeField] private SystemLanguage defaultLanguage = SystemLanguage.English;

	private Dictionary<string, string> texts;

	public static string LocalizedStringOrSource(string source)
	{
		LocalisationManager manager = InstanceIfExist;
		return manager != null ? manager.GetTextByKey(source) : source;
	}

	public string GetTextByKey(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return key;
		}
		if (texts == null)
		{
			LoadTexts();
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

	private void LoadTexts()
	{
		texts = new Dictionary<string, string>();
		LanguageAsset? asset = FindAsset(Application.systemLanguage) ?? FindAsset(defaultLanguage);
		if (asset.HasValue && asset.Value.textAsset != null)
		{
			Dictionary<string, string> loaded = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.Value.textAsset.text);
			if (loaded != null)
			{
				texts = loaded;
			}
		}
	}

	private LanguageAsset? FindAsset(SystemLanguage language)
	{
		for (int i = 0; i < languageAssets.Count; i++)
		{
			if (languageAssets[i].languages != null && languageAssets[i].languages.Contains(language))
			{
				return languageAssets[i];
			}
		}
		return null;
	}
}
