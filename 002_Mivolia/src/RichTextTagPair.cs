/// <summary>
/// Holds an opening tag and an optional closing tag as public strings, and the one-argument
/// constructor stores an empty closing tag. HasOpeningTag and HasClosingTag are true only when
/// their string is neither null nor empty, and ToString prints both tags.
/// </summary>
public class RichTextTagPair  {
	
	public string openingTag;
	public string closingTag;
	
	public RichTextTagPair( string openingTag ) {
		Initialize( openingTag );
	}
	
	public RichTextTagPair( string openingTag, string closingTag ) {
		Initialize( openingTag, closingTag );
	}
	
	public bool HasOpeningTag {
		get { return !string.IsNullOrEmpty( openingTag ); }
	}
	public bool HasClosingTag {
		get { return !string.IsNullOrEmpty( closingTag ); }
	}
	
	
	void Initialize( string openingTag ) {
		Initialize( openingTag, string.Empty );
	}
	
	void Initialize( string openingTag, string closingTag ) {
		this.openingTag = openingTag;
		this.closingTag = closingTag;
	}
	
	public override string ToString() {
		return string.Format( "[RichTextTagPair: openingTag={0}, closingTag={1}]", openingTag, closingTag );
	}
}
