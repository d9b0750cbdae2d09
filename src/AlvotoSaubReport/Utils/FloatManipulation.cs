/*
 * Declares an empty static utility class with no members.
 */
namespace AlvotoSaubReport.Utils;

public static class FloatManipulation {
}
