/// <summary>
/// Two image formats for loading: PNG is 0 and JPEG is 1.
/// </summary>
public enum IOSGalleryLoadImageFormat {
	PNG,
	JPEG
}
