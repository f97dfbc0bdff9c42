/// <summary>
/// Holds one zone unlock requirement from the server: its image, name and type, plus the star and
/// ofStar counts.
/// </summary>
public class Unlock {

    public string image;
    public string name;
    public string type;
    public int ofStar;
    public int star;

    public Unlock(string image, string type, int ofStar, int star, string name) {
        this.image = image;
        this.type = type;
        this.ofStar = ofStar;
        this.star = star;
        this.name = name;
    }
}
