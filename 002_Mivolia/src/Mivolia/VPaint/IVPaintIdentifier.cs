/*
 * Contract for objects that can compare themselves with another identifier.
 */
namespace Mivolia.VPaint {
	public interface IVPaintIdentifier {
		bool IsEqualTo(IVPaintIdentifier obj);
	}
}
