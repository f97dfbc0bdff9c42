/*
 * Holds two lists of x and y indices, both starting empty.
 */
using System.Collections.Generic;

public class Traversal {

    public List<int> x;
    public List<int> y;

    public Traversal()
    {
        this.x = new List<int>();
        this.y = new List<int>();
    }

}
