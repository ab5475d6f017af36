using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One downloaded player picture and the time it was stored; GameManager keeps them by image
/// address and refreshes entries older than 7 days.
/// </summary>
public class ImageCache {

	public DateTime dateStored;
	public Sprite sprite;

	public ImageCache () {
	}

	public ImageCache (DateTime dateStored, Sprite sprite) {
		this.dateStored = dateStored;
		this.sprite = sprite;
	}

	public static void AddImageToCache (string url, DateTime dateStored, Sprite sprite, Dictionary<string, ImageCache> cache) {
		cache.Add(url, new ImageCache(dateStored, sprite));
	}

	public static void UpdateImageCache (string url, DateTime dateStored, Sprite sprite, Dictionary<string, ImageCache> cache) {
		ImageCache entry = cache[url];
		entry.dateStored = dateStored;
		entry.sprite = sprite;
	}
}
