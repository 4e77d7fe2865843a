print("foo ran", 6 * 7)
