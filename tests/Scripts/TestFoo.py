print("test ran")
