/*
 * Picks which content variant the app uses and finds the matching AppContent entry in contents.
 * The variant comes from GetAppContentType, which always returns the same constant.
 * DefineSymbolsToAppContentType maps a define-symbol string to a variant, but GetAppContentType
 * does not call it. content<T> caches the first matching entry. NullifyContent and RestoreContent
 * are meant as a pair: the array from the first call is passed to the second.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class AppContentSelector : MonoBehaviour
{
	/// <summary>
	/// The longer names are tested first because a plain Contains would also find the base name
	/// inside them. For example, "A;TELVELIX_HS3_VALENTINE" gives VALENTINE. If both longer names
	/// are present, UPDATE wins.
	/// </summary>
	public static AppContentSelectorEnum DefineSymbolsToAppContentType(string defineSymbols)
	{
		if (defineSymbols.Contains(AppContentSelectorEnum.TELVELIX_HS3_UPDATE.ToString()))
		{
			return AppContentSelectorEnum.TELVELIX_HS3_UPDATE;
		}

		if (defineSymbols.Contains(AppContentSelectorEnum.TELVELIX_HS3_VALENTINE.ToString()))
		{
			return AppContentSelectorEnum.TELVELIX_HS3_VALENTINE;
		}

		return AppContentSelectorEnum.TELVELIX_HS3;
	}

	public static AppContentSelectorEnum GetAppContentType()
	{
		return AppContentSelectorEnum.TELVELIX_HS3_UPDATE;
	}

	[NonSerialized]
	private AppContent _content;

	public AppContent[] contents;

	public T content<T>() where T : AppContent
	{
		// If nothing matches, the cache stays null and the search runs again on the next call. A
		// cached entry that is not a T comes back as null.
		if (_content == null)
		{
			for (int i = 0; i < contents.Length; i++)
			{
				if (contents[i] != null)
				{
					if (contents[i].contentType == GetAppContentType())
					{
						_content = contents[i];
						break;
					}
				}
			}
		}
		return _content as T;
	}

	/// <summary>
	/// Moves every non-null entry of another type out of contents, leaves null in its slot, and
	/// returns the moved entries in their original order, then nulls up to the length of contents.
	/// </summary>
	public AppContent[] NullifyContent(AppContentSelectorEnum appContentType)
	{
		AppContent[] oldContents = new AppContent[contents.Length];

		int j = 0;
		for ( int i = 0; i < contents.Length; i++)
		{
			if (contents[i] != null)
			{
				if (contents[i].contentType != appContentType)
				{
					oldContents[j] = contents[i];
					j++;
					contents[i] = null;
				}
			}
		}

		return oldContents;
	}

	public void RestoreContent(AppContent[] newContent)
	{
		// Fills null slots in index order with newContent[0], newContent[1] and so on. This puts
		// entries back in their original slots only if contents held no nulls before
		// NullifyContent ran.
		int j = 0;
		for (int i = 0; i < contents.Length; i++)
		{
			if (contents[i] == null)
			{
				contents[i] = newContent[j];
				j++;
			}
		}
		return;
	}
}
