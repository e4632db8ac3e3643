public enum TankType
{
    None = 0,
    Abrams = 1,
    Koalitsia = 2,
    Rocket = 3,
    Flame = 4,
    Maco = 5,
    Buratino = 6,
    Arta = 7,
    German = 8,
    Siege = 9,
    Pinky = 10,
    Toxic = 11,
    Tiger = 12,
    Atomic = 13
}
