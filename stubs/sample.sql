-- Sample database for the stand-in of SQL Server Management Objects (SMO), which reads a MariaDB
-- catalog through MySqlConnector. Loading it again drops and recreates the database.
DROP DATABASE IF EXISTS sample;
CREATE DATABASE sample CHARACTER SET utf8mb4;
USE sample;

CREATE TABLE Customer
(
    Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(50) NOT NULL,
    NickName NVARCHAR(30) NULL,
    Email VARCHAR(100) NULL,
    IsActive BIT NOT NULL DEFAULT 1,
    Created DATETIME NOT NULL,
    Notes TEXT NULL
);

CREATE TABLE Product
(
    Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Name NVARCHAR(80) NOT NULL,
    Price DECIMAL(10,2) NOT NULL,
    Weight FLOAT NULL,
    Stock SMALLINT NOT NULL DEFAULT 0,
    Description TEXT NULL
);

CREATE TABLE SalesOrder
(
    Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CustomerId INT NOT NULL,
    ProductId INT NOT NULL,
    Quantity INT NOT NULL,
    Total DECIMAL(12,2) NULL,
    OrderedAt DATETIME NOT NULL,
    CONSTRAINT FK_SalesOrder_Customer FOREIGN KEY (CustomerId) REFERENCES Customer (Id),
    CONSTRAINT FK_SalesOrder_Product FOREIGN KEY (ProductId) REFERENCES Product (Id)
);

-- No primary key and no identity: the key column of each statement is chosen by the rules.
CREATE TABLE OrderNote
(
    OrderId INT NOT NULL,
    Note VARCHAR(200) NOT NULL,
    WrittenOn DATE NULL,
    CONSTRAINT FK_OrderNote_SalesOrder FOREIGN KEY (OrderId) REFERENCES SalesOrder (Id)
);

CREATE TABLE AuditLog
(
    Message VARCHAR(200) NOT NULL,
    LoggedAt DATETIME NOT NULL
);

CREATE VIEW CustomerOrders AS
SELECT o.Id, c.Name AS CustomerName, p.Name AS ProductName, o.Quantity, o.Total, o.OrderedAt
FROM SalesOrder o
JOIN Customer c ON c.Id = o.CustomerId
JOIN Product p ON p.Id = o.ProductId;

DELIMITER //
CREATE PROCEDURE GetOrderCount(IN CustomerId INT, OUT OrderCount INT)
BEGIN
    SELECT COUNT(*) INTO OrderCount FROM SalesOrder o WHERE o.CustomerId = CustomerId;
END //
CREATE PROCEDURE AddCustomer(IN Name VARCHAR(50), IN Email VARCHAR(100), OUT NewId INT)
BEGIN
    INSERT INTO Customer (Name, Email, IsActive, Created) VALUES (Name, Email, 1, NOW());
    SET NewId = LAST_INSERT_ID();
END //
CREATE PROCEDURE ListOrdersSince(IN Since DATE)
BEGIN
    SELECT * FROM SalesOrder WHERE OrderedAt >= Since;
END //
DELIMITER ;

INSERT INTO Customer (Name, NickName, Email, IsActive, Created, Notes) VALUES
    ('Zhang San', '小张', 'zhang@example.com', 1, '2024-01-15 09:30:00', NULL),
    ('Li Si', NULL, NULL, 0, '2024-02-20 14:00:00', 'Prefers phone calls');
INSERT INTO Product (Name, Price, Weight, Stock, Description) VALUES
    ('Keyboard', 199.00, 0.9, 25, 'Mechanical keyboard'),
    ('Mouse', 59.50, NULL, 100, NULL);
INSERT INTO SalesOrder (CustomerId, ProductId, Quantity, Total, OrderedAt) VALUES
    (1, 1, 1, 199.00, '2024-03-01 10:00:00'),
    (1, 2, 2, 119.00, '2024-03-01 10:05:00'),
    (2, 2, 1, NULL, '2024-03-02 16:45:00');
